/*
 * Enlarges the heads of every character in GameMode.character_scripts while the augment is active
 * and returns them to normal size when it is deactivated. Both paths do nothing when that list is
 * null.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class AugmentBigHeads : AugmentObject 
{
    protected GameMode game_mode;
    public ObscuredFloat size_of_increase = 2.60f;

    public override void Awake()
    {
        base.Awake();
    }
    public override void Start()
    {
        base.Start();
    }
    public override void Update()
    {
        base.Update();
    }
    public override void OnEnable()
    {
        base.OnEnable();
    }
    public override void OnDisable()
    {
        base.OnDisable();
    }
    public override void activateAugment()
    {
        base.activateAugment();
        if(GameMode.character_scripts != null)
        {
            for(ObscuredInt x = 0; x < GameMode.character_scripts.Count; x++)
            {
                // Each entry must carry a BaseCharacter component. size_of_increase, 2.6 by
                // default, is passed unchanged to makeHeadBig.
                GameMode.character_scripts[x].GetComponent<BaseCharacter>().makeHeadBig(size_of_increase);
            }
        }
    }
    public override void deactivateAugment()
    {
        base.deactivateAugment();
        if (GameMode.character_scripts != null)
        {
            for (ObscuredInt x = 0; x < GameMode.character_scripts.Count; x++)
            {
                // This reverses makeHeadBig for the same list of characters, so it covers only the
                // characters present at the time it is called.
                GameMode.character_scripts[x].GetComponent<BaseCharacter>().makeHeadNormalSize();
            }
        }
    }
}
