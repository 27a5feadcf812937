/*
 * Creates a WheelCollider sized from a wheel model's renderers and places it under a "Wheel
 * Colliders" child of the vehicle, reusing that holder when present. The vehicle is briefly set to
 * identity rotation so world-space bounds line up with its axes, then restored before returning.
 * The collider also gets an RTC_WheelCollider component and fixed suspension, mass and friction
 * settings.
 */
using UnityEngine;

public class RTC_CreateWheelCollider : MonoBehaviour {

    // Creates new wheel collider with custom settings.
	public static WheelCollider CreateWheelCollider( GameObject vehicle, Transform wheel){

        // If Wheel Model is null, return.
		if(!wheel){
			Debug.LogError("You haven't selected your Wheel Model. Please your Wheel Model before creating Wheel Colliders. Script needs to know their sizes and positions, aye?");
			// This return comes before the rotation is changed, so the vehicle is left as it was.
			return null;
		}

        // Setting rotation to zero for calculating.
        Quaternion currentRotation = vehicle.transform.rotation;
        // Renderer bounds are world-aligned boxes, so measuring while the vehicle is unrotated
        // makes the y extent the wheel's real height.
        vehicle.transform.rotation = Quaternion.identity;

        // If wheel colliders isn't a child of this vehicle, create it.
        GameObject wheelColliders;
        if (!vehicle.transform.Find("Wheel Colliders"))
        {
            wheelColliders = new GameObject("Wheel Colliders");
            wheelColliders.transform.SetParent(vehicle.transform, false);
            wheelColliders.transform.localRotation = Quaternion.identity;
            wheelColliders.transform.localPosition = Vector3.zero;
            wheelColliders.transform.localScale = Vector3.one;
        }
        else
        {
            wheelColliders = vehicle.transform.Find("Wheel Colliders").gameObject;
        }

        // Creating new Wheel Collider.
		GameObject WC = new GameObject (wheel.transform.name);
        WC.transform.position = wheel.transform.position;
        WC.transform.rotation = vehicle.transform.rotation;
        WC.transform.name = wheel.transform.name;
        WC.transform.SetParent(wheelColliders.transform);
        WC.transform.localScale = Vector3.one;

        // Adding Wheel Collider component.
		WC.AddComponent<WheelCollider> ();

        // Calculating the size of the current wheel.
		Bounds WheelBounds = new Bounds ();
		Renderer[] renderers = wheel.GetComponentsInChildren<Renderer> ();
		foreach (Renderer r in renderers) {
			// Keeps the renderer with the largest z size as the wheel; with no renderers the
			// bounds stay zero and the radius becomes 0.
			if (r.bounds.size.z > WheelBounds.size.z)
				WheelBounds = r.bounds;
		}

        // Adding wheel collider parameters.
		WC.GetComponent<WheelCollider> ().radius = WheelBounds.extents.y / vehicle.transform.localScale.y;

        // Adding custom script.
		WC.AddComponent<RTC_WheelCollider> ();

        // Setting base parameters.
		JointSpring suspensionSpring = WC.GetComponent<WheelCollider> ().suspensionSpring;
		suspensionSpring.spring = 500000;
		suspensionSpring.damper = 10000;
		suspensionSpring.targetPosition = 0.25f;
		WC.GetComponent<WheelCollider> ().suspensionSpring = suspensionSpring;
		WC.GetComponent<WheelCollider> ().suspensionDistance = .3f;
		WC.GetComponent<WheelCollider> ().forceAppPointDistance = 0.1f;
        WC.GetComponent<WheelCollider>().mass = 40;
		WC.GetComponent<WheelCollider> ().wheelDampingRate = 1f;
        
		WheelFrictionCurve sidewaysFriction = WC.GetComponent<WheelCollider> ().sidewaysFriction;
		WheelFrictionCurve forwardFriction = WC.GetComponent<WheelCollider> ().forwardFriction;

		forwardFriction.extremumSlip = 0.3f;
		forwardFriction.extremumValue = 1f;
		forwardFriction.asymptoteSlip = .8f;
		forwardFriction.asymptoteValue = 0.6f;
		forwardFriction.stiffness = 1.5f;

		// Sideways grip peaks at 1 at 0.3 slip and settles at 0.8 from 0.5 slip, while forward
		// grip falls further, to 0.6, and only from 0.8 slip.
		sidewaysFriction.extremumSlip = 0.3f;
		sidewaysFriction.extremumValue = 1f;
		sidewaysFriction.asymptoteSlip = 0.5f;
		sidewaysFriction.asymptoteValue = 0.8f;
		sidewaysFriction.stiffness = 1.5f;

		WC.GetComponent<WheelCollider> ().sidewaysFriction = sidewaysFriction;
		WC.GetComponent<WheelCollider> ().forwardFriction = forwardFriction;

        // Applying the rotation of vehicle.
        vehicle.transform.rotation = currentRotation;

        // Returning.
		return WC.GetComponent<WheelCollider> ();

        
	}

}
