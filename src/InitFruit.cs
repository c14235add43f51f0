/*
 * Spawner that, whenever its transform has exactly one child, instantiates a random item from the
 * first six prefabs. It gives the item a new ID, adds it to the shared list and turns off its
 * collisions with other items. After half a second the item grows from 60% to full scale.
 */
using UnityEngine;
using System.Collections;

public class InitFruit : MonoBehaviour 
{
	public GameObject[] _FruitPrefabs;
	public Animator _Animator;

	private Transform m_Transform;
	private GameObject m_Fruit;

	private Vector3 m_ScaleMin;
	private Vector3 m_ScaleMax;

	void Start()
	{
		m_Transform = transform;
	}

	void Update()
	{
		// Once the new item is parented here the count is two, so spawning stops until the item
		// leaves.
		if (m_Transform.childCount == 1)
		{
			// Integer range 0 to 5, so only the first six prefabs can spawn.
			int index = Random.Range(0, 6);

			m_Fruit = Instantiate(_FruitPrefabs[index],m_Transform.position, Quaternion.identity);
			FruitEvent _fruitEvent  = m_Fruit.GetComponent<FruitEvent>();

			App.MgrData.FruitNum ++;
			_fruitEvent._ID = App.MgrData.FruitNum;
			App.MgrData.FruitsList.Add(_fruitEvent);
			_fruitEvent.OpenCollisionIgnore(_fruitEvent);

			m_Fruit.transform.parent = m_Transform;
			m_Fruit.GetComponent<Rigidbody2D>().fixedAngle = true;
			m_ScaleMax = m_Fruit.transform.localScale;
			m_ScaleMin = m_ScaleMax * 0.6f;
			m_Fruit.transform.localScale = m_ScaleMin;
				
			StartCoroutine(IE_StartDown());
			_Animator.Play("Down");
			App.MgrAudio.MultPlay("pop_up");//水果生成音效
		}
	}

	IEnumerator IE_StartDown()
	{
		// m_ScaleMax is the prefab's scale captured before shrinking, so the tween restores full
		// size.
		yield return new WaitForSeconds(0.5f);
		m_Fruit.SetActive(true);

		TweenScale.Begin(m_Fruit, 0.5f, m_ScaleMax);
		m_Fruit.GetComponent<Rigidbody2D>().isKinematic = false;
	}
}
