/*
 * Pairs a Unity GameObject with an integer index, both set at construction and replaceable through
 * public properties.
 */
using System;
using UnityEngine;



public class Line{

	private GameObject lineObject;

	private int index;

	/// <summary>
	/// Stores both arguments as given, without null or range checks.
	/// </summary>
	public Line(GameObject lineObject, int  index){

		this.lineObject = lineObject;

		this.index = index;

	}

	public GameObject LineObject {
		get{ return this.lineObject;}
		set{ this.lineObject = value;}
	}

	public int Index {
		get{ return this.index;}
		set{ this.index = value;}
	}
}
