/// <summary>
/// Counts kills as one per Update call, whatever params are passed, and picks one of three messages
/// for zero, one or more kills.
/// </summary>
public class AchievementKill : Achievement {
    int _killCount;

    public AchievementKill() {
        _killCount = 0;
    }

    public override void Update(IParams para) {
        _killCount++;
    }

    public override string GetMessage() {
        if (_killCount == 0) return "You were a pacifist.";
        if (_killCount == 1) return "Yout have slain one monster in your short life.";
        return "You have massacred " + _killCount + " mosters.";
    }
}
