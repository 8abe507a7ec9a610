// The stage of StageScene with what the in-stage interface tests need on top: a hidden MyDialogBox
// on the canvas, and a practice boss (no talk)
// of the spell lives given. Load turns auto-shot off (as its toggle would), so nothing scores or
// hurts the boss unasked.
using System;
using BelriTia;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Game.Tests
{
    public static class StageUiScene
    {
        public static MyDialogBox dialogBox;

        /// <summary>Boots, registers the stage (edit runs last), loads it and runs its first frames.</summary>
        public static void Load(Action<Scene.Stage> edit = null)
        {
            StageScene.Boot();
            GameManager.Instance.autoShot = false;
            StageScene.Register(stage =>
            {
                var box = StageScene.Ui("MyDialogBox", ((DialogCreater)UnityEngine.Object.FindObjectOfType(typeof(DialogCreater))).transform.parent.gameObject);
                dialogBox = StageScene.Set(box.AddComponent<MyDialogBox>(), "m_message", StageScene.Ui("Message", box).AddComponent<Text>());
                box.SetActive(false);
                edit?.Invoke(stage);
            });
            Host.LoadScene("Stage");
            for (int i = 0; i < 12; ++i) Host.Step();
        }

        /// <summary>A practice run of stage 1's boss, not the last one (so no talk), with the spell lives given (spell ids 0, 1...).</summary>
        public static void LoadBoss(params float[] lives)
        {
            GameManager.Instance.practiceFlag = GameManager.Instance.practiceBossFlag = true;
            var boss = StageScene.Boss(false, lives);
            for (int i = 0; i < lives.Length; ++i) StageScene.Set(boss.transform.GetChild(i).GetComponent<EnemyClass.Spellcard>(), "m_spellID", i);
            Load(stage => StageScene.Set(stage, "m_boss_Prefabs", new[] { boss }));
        }

        /// <summary>A live run of 2 s, then the same stage again as its replay, from stage 1's first frame as the replay screen's stage button sets it.</summary>
        public static void LoadReplay()
        {
            Load();
            for (int i = 0; i < 108; ++i) Host.Step();
            GameManager.Instance.replayFlag = true;
            ReplayRecorder.Instance.SetPlayCursor(ReplayRecorder.Instance.GetStageFramePosition(0));
            Host.LoadScene("Stage");
            for (int i = 0; i < 12; ++i) Host.Step();
        }

        public static PointerEventData Pointer(int id, float x, float y)
        {
            return new PointerEventData { pointerId = id, position = new Vector2(x, y) };
        }

        /// <summary>How many of the object's children are shown.</summary>
        public static int Shown(GameObject icons)
        {
            int n = 0;
            for (int i = 0; i < icons.transform.childCount; ++i) if (icons.transform.GetChild(i).gameObject.activeSelf) ++n;
            return n;
        }
    }
}
