/*
 * Switches which stage background object is active, plus at most one background effect object.
 * ChangeBackground first turns off any current effect, then deactivates the current stage object
 * and activates the requested one. StageEffect with a non-negative index swaps the active effect,
 * and with a negative one turns it off. Both catch every exception and only log it.
 */
using UnityEngine;

/// <summary>
/// ステージの背景を操作するクラス。
/// </summary>
public class StageBackground : SingletonMonoBehaviour<StageBackground> 
{
    public GameObject[] m_stageObjects;             // ステージのオブジェクトが入った配列。
    public GameObject[] m_stageEffects;             // ステージの背景のエフェクトが入った配列。
    /// <summary>
    /// Starts at 0, so the first valid ChangeBackground deactivates element 0 before activating its
    /// target.
    /// </summary>
    int m_nowStage = 0;                             // 現在のステージ。
    /// <summary>
    /// -1 means no effect is active.
    /// </summary>
    int m_nowStageEffect = -1;                      // 現在のエフェクト。

	void Start () 
    {
	}

    /// <summary>
    /// ステージの背景を変更する。
    /// </summary>
    /// <param name='stage'>
    /// ステージの番号。
    /// </param>
    public void ChangeBackground(int stage)
    {
        try
        {
            // The effect is cleared even when the requested stage index is out of range.
            StageEffect(-1);
            // An out-of-range stage leaves the current background unchanged without a warning.
            if (stage >= 0 && m_stageObjects.Length > stage)
            {
                m_stageObjects[m_nowStage].SetActive(false);
                m_nowStage = stage;
                m_stageObjects[stage].SetActive(true);

            }
        }
        catch (System.NullReferenceException e)
        {
            Debug.LogWarning(e.ToString());
        }
        catch(System.Exception e)
        {
            Debug.LogWarning(e.ToString());
        }
    }

    /// <summary>
    /// ステージの背景のエフェクトを適用するかしないかを決める。
    /// </summary>
    /// <param name='effect'>
    /// ステージの背景のエフェクト。
    /// </param>
    public void StageEffect( int effect )
    {
        try
        {
            // An index at or past the length does nothing; any negative index, such as -5, hides
            // the effect the same as -1.
            if (m_stageEffects.Length > effect)
            {
                if (effect >= 0)
                {
                    if (m_nowStageEffect >= 0)
                    {
                        m_stageEffects[m_nowStageEffect].SetActive(false);
                    }

                    m_nowStageEffect = effect;
                    m_stageEffects[effect].SetActive(true);
                }
                else
                {
                    if (m_nowStageEffect >= 0)
                    {
                        m_stageEffects[m_nowStageEffect].SetActive(false);
                    }
                    m_nowStageEffect = -1;
                }
            }
        }
        catch (System.NullReferenceException e)
        {
            Debug.LogWarning(e.ToString());
        }
        catch (System.Exception e)
        {
            Debug.LogWarning(e.ToString());
        }
    }

    public void NowStageVibration(int time)
    {
    }
}
