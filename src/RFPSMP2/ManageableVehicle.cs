/*
 * Vehicle with two children found by name, Real and Impostor, only one of which is meant to be
 * active. Start requires both and otherwise logs and deactivates the object. It also removes any
 * DestructibleObject from Real, caches Real's position handler and decoy, and decides randomly
 * whether a traffic vehicle may run. A vehicle that cannot run is switched to its impostor at
 * once. SetInsideVehicle copies pose and velocities from the active child to the other, activates
 * Real for true or Impostor for false, and enables Real's driving parts to match. Subclasses hook
 * in through StartExtended and SetInsideVehicleExtended.
 */
using UnityEngine;
using RALNEVAN.OneClickCarCreator;
using RALNEVAN.OneClickWeaponCreator;
using RALNEVAN.Basics;
using RALNEVAN.Generic;

namespace RALNEVAN.RFPSMP2
{
    public class ManageableVehicle : GenericManageableVehicle
    {
        public enum VehicleType
        {
            car,
            copter,
            plane,
            boat,
            submarine,
            tank,
            drone
        }

        public VehicleType vehicleType;

        /// <summary>
        /// Percentage chance, used only when isATrafficVehicle is set.
        /// </summary>
        public float probabilityToBeARunner = 50;

        public bool isATrafficVehicle;

        private Transform Real;
        private Transform Impostor;
        private VehicleMainCharacterPositionHandler actualVehicleMainCharacterPositionHandler;

        private GenericDecoy actualVehicleDecoy;

        private bool vehicleCanRun = true;

        private void Start()
        {
            this.Real = RALNEVAN.Basics.BasicFunctions.GetTransformInChildsByName(this.transform, "Real");
            this.Impostor = RALNEVAN.Basics.BasicFunctions.GetTransformInChildsByName(this.transform, "Impostor");

            if (this.Real)
            {
                if (this.Real.gameObject.GetComponent<DestructibleObject>())
                {
                    GameObject.Destroy(this.Real.gameObject.GetComponent<DestructibleObject>());
                }
            }
            else
            {
                Debug.Log("Real not exists in " + this.gameObject.name);
                this.gameObject.SetActive(false);
                return;
            }

            if (!this.Impostor)
            {
                Debug.Log("Impostor not exists in " + this.gameObject.name);
                this.gameObject.SetActive(false);
                return;
            }

            this.actualVehicleMainCharacterPositionHandler = this.Real.GetComponent<VehicleMainCharacterPositionHandler>();
            this.actualVehicleDecoy = this.Real.GetComponent<GenericDecoy>();

            // Random.Range(0,100) yields 0–99, so with 50 the rolls 0–49 run, a 50% chance. A
            // non-traffic vehicle never runs.
            this.vehicleCanRun = (Random.Range(0, 100) < probabilityToBeARunner) && isATrafficVehicle;
            // A non-runner is barred from being made real and is put into its impostor state
            // straight away.
            if (!this.vehicleCanRun)
            {
                if (this.gameObject.GetComponent<RALNEVAN.Generic.GenericBaseOfAll>())
                {
                    this.gameObject.GetComponent<RALNEVAN.Generic.GenericBaseOfAll>().makeItRealAllowed = false;
                }

                this.SetInsideVehicle(false, "Start");
            }

            this.StartExtended();
        }

        protected virtual void StartExtended()
        {

        }

        public GenericVehicleController GetVehicleController()
        {
            // Needs Real, which Start has already confirmed or else deactivated the object.
            return this.Real.GetComponent<GenericVehicleController>();
        }

        public Vector3 GetAvailablePosition()
        {
            // Without a position handler, the fallback is 4 units to Real's right and 2 units up.
            if (this.actualVehicleMainCharacterPositionHandler)
            {
                return this.actualVehicleMainCharacterPositionHandler.GetAvailablePosition();
            }
            return this.Real.transform.position + 4.0f * this.Real.transform.right + Vector3.up * 2.0f;
        }

        public void SetInsideVehicle(bool s, string zone)
        {
            if (this.Real.gameObject.activeSelf)
            {
                // Real is copied into Impostor first. The impostor then becomes a non-kinematic
                // body with a solid box collider so it carries on under physics.
                this.Impostor.transform.position = this.Real.transform.position;
                this.Impostor.transform.rotation = this.Real.transform.rotation;
                if (this.Real.GetComponent<Rigidbody>())
                {
                    this.Impostor.GetComponent<Rigidbody>().velocity = this.Real.GetComponent<Rigidbody>().velocity;
                    this.Impostor.GetComponent<Rigidbody>().angularVelocity = this.Real.GetComponent<Rigidbody>().angularVelocity;
                }

                this.Impostor.gameObject.GetComponent<Rigidbody>().isKinematic = false;
                this.Impostor.GetComponent<BoxCollider>().isTrigger = false;
                if (this.GetComponent<RALNEVAN.Generic.GenericBaseOfAll>())
                {
                    this.GetComponent<RALNEVAN.Generic.GenericBaseOfAll>().forceImpostorStoppedIfExists = true;
                }
            }
            // Runs after the block above, so if both children are active Real receives the values
            // it just gave the impostor.
            if (this.Impostor.gameObject.activeSelf)
            {
                this.Real.transform.position = this.Impostor.transform.position;
                this.Real.transform.rotation = this.Impostor.transform.rotation;
                if (this.Real.GetComponent<Rigidbody>())
                {
                    this.Real.GetComponent<Rigidbody>().velocity = this.Impostor.GetComponent<Rigidbody>().velocity;
                    this.Real.GetComponent<Rigidbody>().angularVelocity = this.Impostor.GetComponent<Rigidbody>().angularVelocity;
                }
                if (this.GetComponent<RALNEVAN.Generic.GenericBaseOfAll>())
                {
                    this.GetComponent<RALNEVAN.Generic.GenericBaseOfAll>().outofPathVehicle = true;
                }
            }
            // Real is active for true and Impostor for false, so one child is on and the other off
            // after every call.
            this.Real.gameObject.SetActive(s);
            this.Impostor.gameObject.SetActive(!s);
            // The AI controller is turned off in both states; only CarController and the decoy
            // follow the flag.
            if (this.Real.gameObject.GetComponent<CarAIControl>())
            {
                this.Real.gameObject.GetComponent<CarAIControl>().enabled = false;
            }
            if (this.Real.gameObject.GetComponent<CarController>())
            {
                this.Real.gameObject.GetComponent<CarController>().enabled = s;
            }
            if (this.actualVehicleDecoy)
            {
                this.actualVehicleDecoy.enabled = s;
            }
            this.SetInsideVehicleExtended(s, zone);
        }

        protected virtual void SetInsideVehicleExtended(bool s, string zone)
        {

        }
    }
}
