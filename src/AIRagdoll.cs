/*
 * Ragdoll built on CharacterRagdoll whose Start and Update hooks are left empty.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class AIRagdoll : CharacterRagdoll {
    void Start() {}
    void Update() {}
}
