/*
 * Marks an island object with the id of the world it shows.
 */
using UnityEngine;

public class CampaignWorld : MonoBehaviour {
	public WorldId world;
}
