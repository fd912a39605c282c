/*
 * Switches on every MeshRenderer found at Start within 250 units of the main camera and switches
 * off those farther away.
 */
using ModTool.Interface;
using UnityEngine;

public class MeshCulling : ModBehaviour
{
    public MeshRenderer[] MeshR;
	void Start()
	{
		MeshR = Object.FindObjectsOfType(typeof(MeshRenderer)) as MeshRenderer[];
	}

	void Update()
	{
		foreach (MeshRenderer _MeshR in MeshR)
		{
			// Renderers under a root named Player_Human are never touched, and one exactly 250
			// units away keeps its current state.
			if ((Vector3.Distance(_MeshR.transform.position, Camera.main.transform.position) < 250) && _MeshR.transform.root.name != "Player_Human")
			{
				_MeshR.enabled = true;
			}
			else if ((Vector3.Distance(_MeshR.transform.position, Camera.main.transform.position) > 250) && _MeshR.transform.root.name != "Player_Human")
			{
				_MeshR.enabled = false;
			}
		}
	}

    
}
