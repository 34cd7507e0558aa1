/*
 * On touch, spawns a prefab at the touched world point, with at most one spawn every
 * spawn_timer_reset seconds (0.5 by default).
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class ObjectSpawnerTest : MonoBehaviour {
    protected ObscuredFloat spawn_timer;
    public ObscuredFloat spawn_timer_reset = (0.5f);
    public GameObject spawn_prefab;

    // Use this for initialization
    void Start() {
        spawn_timer = spawn_timer_reset;
    }

    // Update is called once per frame
    void Update() {
        // The timer keeps dropping below zero while there is no touch, so the first touch after a
        // pause spawns at once.
        spawn_timer -= Time.deltaTime;
        if (MobileInput.getTouch() && spawn_timer <= 0) {
            ObscuredVector3 touch_pos = MobileInput.getTouchPosition();
            spawn_timer = spawn_timer_reset;
            ObscuredVector3 world_point = Camera.main.ScreenToWorldPoint(touch_pos);
            // Zeroes z so the object sits on the 2D plane rather than at the camera's depth.
            world_point = new Vector3(world_point.x, world_point.y, 0);
            Instantiate(spawn_prefab, world_point, Quaternion.identity);
        }
    }
}
