/*
 * Passes a hit to the linked VehicleHealth as an RPC to all clients. Vehicles on the local
 * player's own team are skipped.
 */
using UnityEngine;

public class VehicleHitBox : MonoBehaviour
{
	public VehicleHealth vh;

	public bool TakeDamage(int damage, int attackerID)
	{
		if (DeploymentManager.myTeam.name == vh.vehicleTeam)
		{
			return false;
		}
		if (vh.health >= 0)
		{
			vh.pv.RPC("TakeDamage", PhotonTargets.All, damage, attackerID);
		}
		// Returns false for a friendly vehicle. Otherwise it returns whether the vehicle is
		// occupied.
		switch (vh.vehicleType)
		{
		case VehicleHealth.VehicleType.Tank:
			return vh.GetComponent<TankNetwork>().isUsing;
		case VehicleHealth.VehicleType.Plane:
			return vh.GetComponent<PlaneNetwork>().isUsing;
		case VehicleHealth.VehicleType.Turret:
			print("turret");
			return vh.GetComponent<TurretNetwork>().isUsing;
		default:
			return true;
		}
	}
}
