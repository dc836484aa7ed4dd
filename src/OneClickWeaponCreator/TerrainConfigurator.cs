/*
 * Forces fixed level-of-detail settings on a Terrain on the same object. They are set once in
 * Start and reapplied every Update, so changes made elsewhere are overwritten each frame. Detail
 * objects are turned off only from the first Update on.
 */
using UnityEngine;


namespace RALNEVAN.OneClickWeaponCreator
{
    public class TerrainConfigurator : MonoBehaviour 
    {
        Terrain actualTerrain = null;
	
	    // Use this for initialization
	    void Start () {
            actualTerrain = GetComponent<Terrain>();
            if(actualTerrain)
            {
                actualTerrain.heightmapPixelError = 200.0f;
                actualTerrain.treeBillboardDistance = 0.0f;
                actualTerrain.treeDistance = 400.0f;
            }
            else
            {
                // Without a Terrain, Update returns at once and does nothing.
                Debug.Log("NOTE: TerrainConfigurator script is valid only for terrains");
            }
	    }
	
	    void Update () {
            if (!actualTerrain) { return; }

            actualTerrain.heightmapPixelError = 200.0f;
            actualTerrain.treeBillboardDistance = 0.0f;
            actualTerrain.detailObjectDistance = 0.0f;
            actualTerrain.detailObjectDensity = 0.0f;
            actualTerrain.treeDistance = 400.0f;
	    }
    }
}
