using UnityEngine;

// A networked creature's owner and the health and mana shown for it (added by NetworkPlayerSync).
public class CreatureStats : MonoBehaviour {
    public PhotonPlayer player;
    public Vector2 health = Vector2.zero;
    public Vector2 mana = Vector2.zero;

    public void SetPlayer(PhotonPlayer _player) {
        player = _player;
    }

    public void SetHealth(Vector2 _health) {
        health = _health;
    }

    public void SetMana(Vector2 _mana) {
        mana = _mana;
    }
}
