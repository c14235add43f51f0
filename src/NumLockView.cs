using System;
using UnityEngine;

/// <summary>
/// The parents' gate in front of store links: the reader must enter the number shown. The right
/// number runs the action and closes the view; a wrong one starts the entry over.
/// </summary>
public class NumLockView : MonoBehaviour
{
    public string _Number;
    public GameObject[] _Digits;
    public GameObject _Close;
    public Action _Action;

    string m_Entered = string.Empty;

    void Start()
    {
        Debug.Log("NumLockView: enter " + _Number);
        for (int i = 0; i < _Digits.Length; i++)
        {
            int digit = i;
            UIEventListener.Get(_Digits[i]).onClick += delegate (GameObject go)
            {
                Enter(digit);
            };
        }
        UIEventListener.Get(_Close).onClick += delegate (GameObject go)
        {
            Destroy(gameObject);
        };
    }

    void Enter(int digit)
    {
        m_Entered += digit;
        if (m_Entered.Length < _Number.Length)
        {
            return;
        }
        if (m_Entered == _Number)
        {
            Destroy(gameObject);
            if (_Action != null)
            {
                _Action();
            }
        }
        m_Entered = string.Empty;
    }
}
