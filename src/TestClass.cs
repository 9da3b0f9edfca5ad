using UnityEngine;

/// <summary>
/// class TestClass，可自行隨意修改
/// </summary>
public class TestClass : System.Attribute
{
}
