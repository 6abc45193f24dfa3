/*
 * Returns a new copy of a material loaded from Resources.
 */
using UnityEngine;

public class MaterialMaker
{
	public static Material CreateProfileMaterial()
	{
		Material mat = Object.Instantiate(Resources.Load("Materials/DefaultProfileMaterial")) as Material;

        return mat;
	}
}
