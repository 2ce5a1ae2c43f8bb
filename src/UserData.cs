/*
 * Holds four untyped object properties and five public integer fields on a GameObject.
 */
using UnityEngine;

public class UserData : MonoBehaviour
{
    public object UserData1 { get; set; }
    public object UserData2 { get; set; }
    public object UserData3 { get; set; }
    public object UserData4 { get; set; }

    public int UserDataInt1;
    public int UserDataInt2;
    public int UserDataInt3;
    public int UserDataInt4;
    public int UserDataInt5;
};
