/// <summary>
/// A tally kept over one run, fed by AchievementManager and told back as a message.
/// </summary>
public abstract class Achievement {
    public enum Type { HEAL, LOOT, KILL }

    /// <summary>
    /// What an update carries; each achievement reads the kind it knows and ignores others.
    /// </summary>
    public interface IParams { }

    public abstract void Update(IParams para);

    public abstract string GetMessage();
}
