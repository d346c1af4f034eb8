/*
 * Holds one static counter shared by the whole process, starting at 1.
 */
using UnityEngine;
using System;
[Serializable]
public static class GameMechanic
{ 
	public static int counter = 1;
	
	public static void Main ()
	{
	}
}
