/*
 * Copies NewSortingOrder onto this object's renderer once at Start.
 */
using UnityEngine;

public class ChangeParticleSystemSortingOrder : MonoBehaviour
{
	public int NewSortingOrder;

	void Start ()
	{
		GetComponent<ParticleSystem>().GetComponent<Renderer> ().sortingOrder = NewSortingOrder;
	}
}
