/*
 * State names used as keys for ChangeState; the shown state classes carry the same names as their
 * values.
 */
using UnityEngine;


public static class DarumaBossStates {
	public static string intro = "DarumaBossStateIntro";
	public static string idle = "DarumaBossStateIdle";
	public static string jump = "DarumaBossStateAttackJump";
	public static string jump_spin = "DarumaBossStateAttackJumpSpin";
	public static string charge = "DarumaBossStateAttackCharge";
	public static string jumpout = "DarumaBossStateJumpOut";
	public static string death = "DarumaBossStateDeath";
}
