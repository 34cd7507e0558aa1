/*
 * Keeps a list of every object marked through this extension, so DestroyAll can destroy them all
 * at once and reset the list.
 */
using UnityEngine;
using System.Collections.Generic;

public static class DontDestroyOnLoadManager {
  public static List<GameObject> dont_destroy_on_load_game_objects = new List<GameObject>();

  public static void DontDestroyOnLoad(this GameObject game_object) {
    GameObject.DontDestroyOnLoad( game_object );
    dont_destroy_on_load_game_objects.Add( game_object );
  }

  public static void DestroyAll() {
    // Entries destroyed elsewhere compare equal to null in Unity, so they are skipped.
    foreach( var game_object in dont_destroy_on_load_game_objects ) {
      if( game_object != null ) {
        GameObject.Destroy( game_object );
      }
    }

    dont_destroy_on_load_game_objects.Clear();
  }
}
