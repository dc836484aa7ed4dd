/*
 * Each frame, turns the object to the camera's yaw plus fixedRotation, preferring
 * WeAreTheMainCamera.RealCamera over Camera.main. Pitch and roll are dropped, so the object stays
 * upright while facing the view direction.
 */
using UnityEngine;
using RALNEVAN.Basics;


namespace RALNEVAN.OneClickWeaponCreator
{
    public class SimpleFaceCamera : MonoBehaviour
    {
		public Vector3 fixedRotation = Vector3.zero;
		
		private void Update()
        {
			Camera actualCamera = Camera.main;
			if(WeAreTheMainCamera.RealCamera)
			{
				actualCamera = WeAreTheMainCamera.RealCamera;
			}
			if(!actualCamera) { return; }
			
			if(actualCamera){
				Vector3 targetEulerAngles = actualCamera.transform.rotation.eulerAngles;
				targetEulerAngles.x = 0.0f;
				targetEulerAngles.z = 0.0f;
                
				transform.rotation = Quaternion.Euler(targetEulerAngles+fixedRotation);
			}
        }
    }
}
