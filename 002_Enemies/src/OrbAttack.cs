/// <summary>
/// Each fire also bumps WonderCounter; from this instance's fifth fire onward, every fire reports
/// ShesGotThePower achievement progress.
/// </summary>
public class OrbAttack : AttackBase
{
    int fireCount;

    public override void FireAttack(ProxyCollider collider)
    {
        base.FireAttack(collider);

        fireCount++;
        WonderCounter.instance.Increment();
        if (fireCount >= 5)
        {
            AchievementManager.ReportProgress(AchievementManager.AchievementType.ShesGotThePower, 1f);
        }
    }
}
