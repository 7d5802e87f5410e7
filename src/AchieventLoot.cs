/// <summary>
/// Counts one looted corpse per Update call, whatever params are passed, and reports that count.
/// </summary>
public class AchieventLoot : Achievement {
    int _loot;

    public AchieventLoot() {
        _loot = 0;
    }

    public override void Update(IParams para) {
        _loot++;
    }

    public override string GetMessage() {
        return "During your life you pillaged " + _loot + " corpses.";
    }
}
