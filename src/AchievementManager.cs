/*
 * Keeps one achievement per type behind a lazily created singleton. It creates each achievement on
 * the first Update of its type and forwards every later Update of that type to it. GetAchievements
 * returns a new list of the stored values, so callers can't add to or remove from the stored set.
 */
using System.Collections.Generic;

public class AchievementManager {
    #region Singleton

    private static AchievementManager _manager;
    private static Dictionary<Achievement.Type, Achievement> _achievements;

    private AchievementManager() {
        _achievements = new Dictionary<Achievement.Type, Achievement>();
    }

    public static AchievementManager Instance {
        get {
            if (_manager == null) {
                _manager = new AchievementManager();
            }
            return _manager;
        }
    }
    #endregion

    public void Update(Achievement.Type type, Achievement.IParams para = null) {
        Achievement achievement;
        if(!_achievements.TryGetValue(type, out achievement)) {
            switch (type) {
                case Achievement.Type.HEAL:
                    achievement = new AchievementHeal();
                    break;
                case Achievement.Type.LOOT:
                    achievement = new AchieventLoot();
                    break;
                case Achievement.Type.KILL:
                    achievement = new AchievementKill();
                    break;
                default:
                    // Types without a case here are ignored: nothing is stored or updated.
                    return;
            }
            _achievements.Add(type, achievement);
        }
        achievement.Update(para);
    }
    public List<Achievement> GetAchievements() {
        var lst = new List<Achievement>();
        lst.AddRange(_achievements.Values);
        return lst;
    }

    public void Clear() {
        // Only the instance is dropped; the next Instance access runs the constructor, which
        // replaces the static dictionary, so all counts restart.
        _manager = null;
    }
}
