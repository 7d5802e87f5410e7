/// <summary>
/// Sums heal points across updates and reports the total; Update ignores any params that are not
/// ParamsHeal, including null, so only heal events add.
/// </summary>
public class AchievementHeal : Achievement {
    int _heal;

    public AchievementHeal() {
        _heal = 0;
    }
    public override void Update(IParams para) {
        if (!(para is ParamsHeal)) return;
        _heal += ((ParamsHeal)para).HEAL;
    }

    public override string GetMessage() {
        return "You have healed yourself for " + _heal + " points during your quest.";
    }

    public class ParamsHeal : IParams {
        public int HEAL;
        public ParamsHeal(int heal) {
            HEAL = heal;
        }
    }
}
