/// <summary>Something that attacks can hit.</summary>
public interface IEntity
{
	bool HitByAttack(Attack att, Entity emitter = null);
}
