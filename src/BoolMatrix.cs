/*
 * Serializable holder for a row count, column array and 32 preset ints.
 */
using UnityEngine;
using System;

[Serializable]
public class BoolMatrix
{
	public	int				rows;
	public	int[]			columns;
	public	int[]			values = new int[32];
	public	bool		testBool;
}
