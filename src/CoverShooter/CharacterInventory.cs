/*
 * Sets up each inventory weapon's objects at startup to match what the motor has equipped: unused
 * hand items and shields are hidden, and unused holsters are shown. Each part is compared with the
 * same part of the motor's weapon, so with nothing equipped every item and shield is hidden and
 * every holster shown.
 */
using UnityEngine;

namespace CoverShooter
{
	[RequireComponent( typeof( CharacterMotor ) )]
	public class CharacterInventory : MonoBehaviour
	{
		[Tooltip( "All the weapons belonging in the inventory." )]
		public WeaponDescription[] Weapons = default;

		private void Awake()
		{
			var motor = this.GetComponent<CharacterMotor>();
			
			for( int i = 0; i < this.Weapons.Length; i++ )
			{
				var weapon = this.Weapons[i];

				if( weapon.RightItem != null )
				{
					// A part that matches the equipped one is not touched here, so it keeps the
					// state it already has in the scene.
					bool hidden = !motor.IsEquipped || motor.Weapon.RightItem != weapon.RightItem;
					if( hidden )
					{
						weapon.RightItem.SetActive( false );
					}
				}
				if( weapon.RightHolster != null )
				{
					bool hidden = !motor.IsEquipped || motor.Weapon.RightHolster != weapon.RightHolster;
					if( hidden )
					{
						weapon.RightHolster.SetActive( true );
					}
				}
				if( weapon.LeftItem != null )
				{
					bool hidden = !motor.IsEquipped || motor.Weapon.LeftItem != weapon.LeftItem;
					if( hidden )
					{
						weapon.LeftItem.SetActive( false );
					}
				}
				if( weapon.LeftHolster != null )
				{
					bool hidden = !motor.IsEquipped || motor.Weapon.LeftHolster != weapon.LeftHolster;
					if( hidden )
					{
						weapon.LeftHolster.SetActive( true );
					}
				}
				if( weapon.Shield != null )
				{
					bool hidden = !motor.IsEquipped || motor.Weapon.Shield != weapon.Shield;
					if( hidden )
					{
						weapon.Shield.SetActive( false );
					}
				}
			}
		}
	}
}
