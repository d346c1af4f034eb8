using System.Collections;

// The player's online account: what the main menu's Multiplayer page remembers (the account
// name as "username") and the account's statistics, taken from the player's game.
public class PlayerAccount {
    private static PlayerAccount instance;
    private Hashtable memory = new Hashtable();

    public static PlayerAccount Instance {
        get {
            if (instance == null) {
                instance = new PlayerAccount();
            }
            return instance;
        }
    }

    public void Remember(string key, object value) {
        memory[key] = value;
    }

    // Nothing remembered gives an empty string.
    public string Recall(string key) {
        return memory[key] == null ? string.Empty : memory[key].ToString();
    }

    // "Creatures": the indices of the forms unlocked (available) in PlayerManager's transformations.
    public T RecallStatistic<T>(string statistic) {
        if (statistic == "Creatures") {
            ArrayList creatures = new ArrayList();
            GameSpecific.TransformationInfo[] transformations = PlayerManager.Get().transformations;
            for (int i = 0; i < transformations.Length; i++) {
                if (transformations[i].available) {
                    creatures.Add(i);
                }
            }
            return (T)(object)creatures;
        }
        return (T)memory[statistic];
    }
}
