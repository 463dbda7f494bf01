/*
 * Event type with no members of its own; all behaviour comes from BaseEvent.
 */
using UnityEngine;

namespace Enemies
{
	public class SetEnemyDamage : BaseEvent
	{
	}
}
