/*
 * Empty subclass; all of its behavior comes from BasePlayableCutscene.
 */
using UnityEngine;

public class AlderFinalCutscene : BasePlayableCutscene
{
    
}
