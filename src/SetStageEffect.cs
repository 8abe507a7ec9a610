/*
 * Tells StageBackground to apply effect m_stageEffectIndex on Start, then removes only this
 * component, leaving its GameObject in place.
 */
using UnityEngine;

/// <summary>
/// StageEffet管理用
/// </summary>
public class SetStageEffect : MonoBehaviour {

    public int m_stageEffectIndex;

    void Start()
    {
        SingletonMonoBehaviour<StageBackground>.Instance.StageEffect(m_stageEffectIndex);

        Destroy(this);
    }
}
