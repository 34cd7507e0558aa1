/*
 * Static event hub: reported character deaths are passed to every handler subscribed to
 * onCharacterDeath.
 */
using UnityEngine;

public static class EventManager {
  public delegate void CharacterDeathDelegate( BaseCharacter.Death the_death );
  public static CharacterDeathDelegate onCharacterDeath;

  public static void characterDeath(BaseCharacter.Death the_death ) {
    if( onCharacterDeath != null ) {
      onCharacterDeath( the_death );
    }
  }

  public static void characterDiedByProjectile(BaseCharacter.ProjectileDeath character_death ) {
    // Projectile deaths go through the general path, reaching the same subscribers.
    characterDeath( character_death );
  }
}
