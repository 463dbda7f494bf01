/*
 * Spawns the boss's visual effects through the VfxHelper base. Several are paired with a voice
 * line or sound, and direction-dependent ones are flipped from the LookerBase facing. Only the
 * dash trail is kept. It is attached 1.5 units above the boss so it follows the dash, stopped by
 * StopDashTrail, and destroyed along with this object.
 */
using UnityEngine;

public class AmazonaVfx : VfxHelper {
	public Transform swordSwipeAnchor;
	public GameObject shootEffect;
	public GameObject dashSkidEffect;
	public GameObject dashAnticEffect;
	public GameObject dashTrailEffect;
	public GameObject jumpEffects;
	public GameObject jumpLandEffect;
	public GameObject deathEffect;
	public GameObject swordSwipeEffect;
	
	/// <summary>
	/// Kept after StopDashTrail, so OnDestroy still removes it.
	/// </summary>
	private GameObject dashTrail;
	
	private void OnDestroy() {
		if ( dashTrail != null ) {
			Destroy( dashTrail );
		}
	}
	
	public void StartBulletFire( Vector2 position ) {
		AmazonaSounds.PlayVoice( voiceType.Shoot );
		StartVfx( shootEffect, position );
	}
	public void StartJump() {
		AmazonaSounds.PlayVoice( voiceType.Jump );
		StartVfx( jumpEffects, transform.position );
	}
	public void StartJumpLand() {
		StartVfx( jumpLandEffect, transform.position );
	}
	
	public void StartDashAntic() {
		AmazonaSounds.PlayVoice( voiceType.Taunt );
		GameObject gobj = StartVfx( dashAnticEffect, transform.position );
		if ( gameObject.GetComponent<LookerBase>().IsLookingLeft() ) {
			SetFlip( gobj, true );
		}
		// The antic prefab needs a child named "ChargeUp Glow" with a particle system, or this
		// throws; one particle is emitted on it.
		Transform glow = gobj.transform.FindChild("ChargeUp Glow");
		glow.particleSystem.Emit(1);
	}
	public void StartDashTrail() {
		dashTrail = StartVfx( dashTrailEffect, transform.position );
		Vector2 pos = new Vector2( 0f, 1.5f );
		Attach( dashTrail, gameObject, pos );	
		if ( gameObject.GetComponent<LookerBase>().IsLookingLeft() ) {
			SetFlip( dashTrail, true );
		}
	}
	public void StopDashTrail() {
		if ( dashTrail != null ) {
			StopVfx( dashTrail );
		}
	}
	
	public void StartDashSkid() {
		GameObject gobj = StartVfx( dashSkidEffect, transform.position );
		// Flips when the boss faces right, the reverse of the other effects here.
		if ( !(gameObject.GetComponent<LookerBase>().IsLookingLeft()) ) {
			SetFlip( gobj, true );
		}
	}
	
	public virtual void StartDeath() {
		// Placed 1.7 units above the boss's origin.
		Vector2 pos = (Vector2)transform.position + new Vector2( 0f, 1.7f );
		StartVfx( deathEffect, pos );
	}
	
	public void StartSwordSwipe() {
		AmazonaSounds.PlayVoice( voiceType.Attack );
		AmazonaSounds.PlaySound( AmazonaSounds.Actions.Slice );
		GameObject gobj = StartVfx( swordSwipeEffect, swordSwipeAnchor.position );
		if ( gameObject.GetComponent<LookerBase>().IsLookingLeft() ) {
			SetFlip( gobj, true );
		}
	}
}
