/*
 * During Awake, gives the scene a GameManager, Inventory and TransitionPanel by spawning each
 * prefab only when none already exists.
 */
using UnityEngine;

public class LoadNeededPrefabs : MonoBehaviour
{
    public GameManager game_manager;
    public Inventory player_inventory;
    public TransitionPanel transition_panel;
    void Awake()
    {
        if (FindObjectOfType<GameManager>() == null) { Instantiate(game_manager, Vector3.zero, Quaternion.identity); }
        if (FindObjectOfType<Inventory>() == null) { Instantiate(player_inventory, Vector3.zero, Quaternion.identity); }
        // The transition panel is parented under the first Canvas found so it renders as UI.
        if (FindObjectOfType<TransitionPanel>() == null) { Instantiate(transition_panel, FindObjectOfType<Canvas>().transform); }
    }
}
