/*
 * A projectile that carries its own particle effect. Start spawns the effect as a child, flipped
 * when mirror is set between Awake and Start. Die detaches the effect and stops its emission
 * before calling base.Die.
 */
using UnityEngine;

public class AmazonaSlice : Projectile {
	public GameObject effect;
	public bool mirror;
	private GameObject vfx;
	
	protected override void Awake() {
		base.Awake();
		mirror = false;
	}
	
	protected override void Start () {
		vfx = Instantiate( effect, transform.position, Quaternion.identity) as GameObject;
		vfx.transform.parent = transform;
		if ( mirror )
			VfxHelper.SetFlip( vfx, true );
		base.Start();
	}
	
	public override void EndAttack() {
		SoundPlayer.PlaySound( sounds.hit );
		OnEndAttack();
	}
	
	protected override void Die() {
		vfx.transform.parent = null;
		vfx.GetComponent<Particles2D>().StopEmitting();
		base.Die();
	}
	
}
