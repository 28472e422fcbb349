/*
 * Takes effects from OS_EffectsPool by type index, applies whatever color, position and rotation
 * the overload supplies, and starts them. Hit effects return themselves to the pool after a timer.
 * playPassLevel always uses the Crackle type and runs its callback once the animation ends.
 */
using UnityEngine;
using SolmeRix;
using System;

public class OS_EffectsManager : SingleClass<OS_EffectsManager>
{
    public void playHitEffects(int type)
    {
        OS_Effects effect = OS_EffectsPool.Manager.createObject(type);
        effect.showHitEffect();
    }

    public void playHitEffects(int type, Vector3 pos)
    {
        OS_Effects effect = OS_EffectsPool.Manager.createObject(type);
        effect.resetPos(pos);
        effect.showHitEffect();
    }

    public void playHitEffects(int type, Color cr, Vector3 pos, Vector3 angle)
    {
        OS_Effects effect = OS_EffectsPool.Manager.createObject(type);
        effect.resetColor(cr);
        effect.resetPos(pos);
        effect.resetAngle(angle);
        effect.showHitEffect();
    }
    

    public void playPassLevel(Vector3 pos,Vector3 angle, Action calBack)
    {
        OS_Effects effect = OS_EffectsPool.Manager.createObject((int)EffecttType.Crackle);
        effect.resetPos(pos);
        effect.resetAngle(angle);
        effect.showEffect(calBack);
    }
}
