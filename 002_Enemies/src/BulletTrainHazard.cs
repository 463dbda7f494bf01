/*
 * An enemy type that adds nothing to the inherited Enemy behaviour.
 */
using Enemies;

public class BulletTrainHazard : Enemy
{
}
