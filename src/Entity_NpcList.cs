/*
 * Holds spreadsheet-style NPC data as a ScriptableObject asset: a list of named sheets, each
 * holding a list of Param rows with one field per column.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Entity_NpcList : ScriptableObject
{
	public List<Sheet> sheets = new List<Sheet> ();

	[Serializable]
	public class Sheet
	{
		public string name = string.Empty;
		public List<Param> list = new List<Param>();
	}

	[Serializable]
	public class Param
	{
		/// <summary>
		/// Numeric columns are stored as double, so integer ids or indices need a cast; string
		/// columns start null, while each Sheet starts with an empty name and an empty list.
		/// </summary>
		public double uid;
		public string wend;
		public string c1name;
		public double c1sex;
		public double c1base;
		public double c1face;
		public double c1head;
		public double c1body;
		public double c1color1;
		public double c1color2;
		public double c1color3;
		public string c2name;
		public double c2sex;
		public double c2base;
		public double c2face;
		public double c2head;
		public double c2body;
		public double c2color1;
		public double c2color2;
		public double c2color3;
		public double pid;
		public double pcolor;
		public string uname;
		public double asex;
		public double abase;
		public double aface;
		public double ahair;
		public double atops;
		public double abottoms;
		public double birthplace;
	}

}
