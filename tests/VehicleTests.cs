/*
 * Exercises the vehicle scripts on a car built by the Vehicle helper. It checks whether the car
 * starts with its Real or Impostor body, the swap when the player gets in, the exit point the
 * position handler picks, and how collisions between car parts and the main character are switched
 * off. Tests that need a player call GameScene.Game first. Each then steps frames with EngineHost
 * and checks active flags, GenericBaseOfAll settings, positions and ContactCounter totals.
 */
using UnityEngine;
using Xunit;
using Example;
using RALNEVAN.Generic;
using RALNEVAN.OneClickCarCreator;
using RALNEVAN.OneClickWeaponCreator;
using RALNEVAN.RFPSMP2;

namespace Tests
{
    public class VehicleTests : SceneTest
    {
        /// <summary>
        /// Builds a root at (20, 1, 0) with two children: Real, carrying the controller, AI,
        /// destructible and decoy components, and Impostor, a bare collider body. Both rigidbodies
        /// start kinematic, and the two arguments go straight into the ManageableVehicle fields
        /// before its first frame.
        /// </summary>
        static ManageableVehicle Vehicle(bool traffic, float runnerProbability)
        {
            GameObject root = new GameObject("Car");
            root.transform.position = new Vector3(20, 1, 0);
            root.AddComponent<GenericBaseOfAll>();
            GameObject real = GameScene.Child(root, "Real", typeof(BoxCollider), typeof(Rigidbody), typeof(CarController), typeof(CarAIControl), typeof(DestructibleObject), typeof(GenericDecoy));
            real.GetComponent<Rigidbody>().isKinematic = true;
            GameScene.Child(root, "Impostor", typeof(BoxCollider), typeof(Rigidbody)).GetComponent<Rigidbody>().isKinematic = true;
            ManageableVehicle vehicle = root.AddComponent<ManageableVehicle>();
            vehicle.isATrafficVehicle = traffic;
            vehicle.probabilityToBeARunner = runnerProbability;
            return vehicle;
        }

        [Fact]
        public void AVehicleThatCannotRunStartsAsImpostorAndGettingInSwapsToTheRealBody()
        {
            // A non-traffic car is expected to come up as the impostor even with probability 100.
            // Real is hidden and stripped of DestructibleObject, making it real is disallowed, and
            // the impostor's rigidbody becomes non-kinematic.
            ManageableVehicle vehicle = Vehicle(false, 100);
            EngineHost.Frame();
            Transform real = Part(vehicle, "Real"), impostor = Part(vehicle, "Impostor");
            GenericBaseOfAll flags = vehicle.GetComponent<GenericBaseOfAll>();
            Assert.False(real.gameObject.activeSelf);
            Assert.True(impostor.gameObject.activeSelf);
            Assert.Null(real.GetComponent<DestructibleObject>());
            Assert.False(flags.makeItRealAllowed);
            Assert.True(flags.forceImpostorStoppedIfExists);
            Assert.False(impostor.GetComponent<Rigidbody>().isKinematic);

            // The impostor is moved, turned 90 degrees and given speed, so the swap can be seen to
            // carry its pose and velocity over to Real.
            impostor.position = new Vector3(25, 1, 3);
            impostor.rotation = Quaternion.Euler(0, 90, 0);
            impostor.GetComponent<Rigidbody>().velocity = new Vector3(1, 0, 0);
            vehicle.SetInsideVehicle(true, "test");

            Assert.True(real.gameObject.activeSelf);
            Assert.False(impostor.gameObject.activeSelf);
            Assert.Equal(new Vector3(25, 1, 3), real.position);
            Assert.Equal(new Vector3(1, 0, 0), real.GetComponent<Rigidbody>().velocity);
            // Once the player is inside, the car is driven by the player: CarController and the
            // decoy stay on, CarAIControl is off, and the car is flagged as out of its path.
            Assert.True(real.GetComponent<CarController>().enabled && real.GetComponent<GenericDecoy>().enabled);
            Assert.False(real.GetComponent<CarAIControl>().enabled);
            Assert.True(flags.outofPathVehicle);
            Assert.Same(real.GetComponent<CarController>(), vehicle.GetVehicleController());
            // The expected exit point (25, 3, -1) is the body's (25, 1, 3) plus (0, 2, -4), with
            // the car turned 90 degrees.
            Assert.Equal(new Vector3(25, 3, -1), vehicle.GetAvailablePosition());
        }

        [Fact]
        public void ARunnerTrafficVehicleKeepsItsRealBody()
        {
            // A traffic car with probability 100 is a runner, so it keeps Real active and allows
            // making it real.
            ManageableVehicle vehicle = Vehicle(true, 100);
            EngineHost.Frame();
            Assert.True(Part(vehicle, "Real").gameObject.activeSelf);
            Assert.True(vehicle.GetComponent<GenericBaseOfAll>().makeItRealAllowed);
        }

        [Fact]
        public void ThePositionHandlerGivesTheFirstPointNothingBlocks()
        {
            ManageableVehicle vehicle = Vehicle(true, 100);
            GameObject real = Part(vehicle, "Real").gameObject;
            real.AddComponent<VehicleMainCharacterPositionHandler>();
            // Real sits at the root's (20, 1, 0), so Left is near x 17 and Right near x 23. The
            // wall at x 18 is next to Left, and Right's (23, 1, 0) is the expected answer.
            GameScene.Child(real, "Left", new Vector3(-3, 0, 0));
            GameScene.Child(real, "Right", new Vector3(3, 0, 0));
            GameObject wall = new GameObject("Wall");
            wall.transform.position = new Vector3(18, 1, 0);
            wall.AddComponent<BoxCollider>();
            EngineHost.Frame();
            Assert.Equal(new Vector3(23, 1, 0), vehicle.GetAvailablePosition());
        }

        [Fact]
        public void CollisionsOfAVehiclePartWithTheMainCharacterCanBeDisabled()
        {
            MainCharacter player = GameScene.Game();
            new GameObject("Vehicles").AddComponent<VehicleHandler>();
            ManageableVehicle vehicle = Vehicle(true, 100);
            // Door is nested under Real, which lets GetParentManageableVehicle climb from it up to
            // the vehicle; Other is an unrelated collider that serves as the control.
            GameObject ignored = GameScene.Child(Part(vehicle, "Real").gameObject, "Door", new Vector3(0, 0, 5), typeof(BoxCollider), typeof(ContactCounter));
            GameObject other = new GameObject("Other", typeof(BoxCollider), typeof(ContactCounter));
            other.transform.position = new Vector3(-10, 1, 0);
            EngineHost.Frame();
            Assert.Same(vehicle, RALNEVAN.RFPSMP2.BasicFunctions.GetParentManageableVehicle(ignored.transform));

            // After Door's collisions with the main character are disabled, both colliders are
            // placed 0.6 units on either side of the player, and only Other is expected to
            // register a contact.
            RALNEVAN.RFPSMP2.BasicFunctions.DisableCollisionsWithMainCharacter(ignored.GetComponent<Collider>());
            ignored.transform.position = player.transform.position + new Vector3(0, 0, -0.6f);
            other.transform.position = player.transform.position + new Vector3(0, 0, 0.6f);
            EngineHost.Frame();
            Assert.Equal(0, ignored.GetComponent<ContactCounter>().contacts);
            Assert.Equal(1, other.GetComponent<ContactCounter>().contacts);
        }

        [Fact]
        public void TheCharacterBodyIgnoresACarPartAfterTheFirstContactButNotAWheel()
        {
            MainCharacter player = GameScene.Game();
            // CharacterRigidBodyController goes on the player's CharacterRigidBody, and the car
            // carries a CarController, so its children count as car parts.
            Part(player, "CharacterRigidBody").gameObject.AddComponent<CharacterRigidBodyController>();
            GameObject car = new GameObject("Car", typeof(CarController));
            GameObject door = GameScene.Child(car, "Door", typeof(BoxCollider), typeof(ContactCounter));
            GameObject wheel = GameScene.Child(car, "Wheel", typeof(WheelCollider), typeof(ContactCounter));
            car.transform.position = new Vector3(10, 1, 0);
            EngineHost.Frame();
            // The car is moved onto the player and away again twice, giving two separate contacts.
            // The door counts only the first, while the wheel, a WheelCollider, counts both.
            for (int i = 0; i < 2; i++)
            {
                car.transform.position = player.transform.position;
                EngineHost.Frame();
                car.transform.position = new Vector3(10, 1, 0);
                EngineHost.Frame();
            }
            Assert.Equal(1, door.GetComponent<ContactCounter>().contacts);
            Assert.Equal(2, wheel.GetComponent<ContactCounter>().contacts);
        }
    }
}
