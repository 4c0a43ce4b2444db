/*
 * A Stack<string> subclass that carries the Serializable attribute and adds no members of its own.
 */
using System.Collections;
using System.Collections.Generic;
using GameExtention;

[System.Serializable]
public class StackString : Stack<string>{
}
