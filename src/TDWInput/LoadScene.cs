/*
 * Loads a local scene by enum name through the scenes manager's coroutine. The command reports
 * done only in the OnLoaded callback, not when Do returns.
 */
using TDW;
using UnityEngine;

namespace TDWInput {
  public class LoadScene : Command {
    public enum LocalScene {
      ProcGenScene,
      PointLightScene,
    }

    public LocalScene scene_name;

    public override void Do() {
      Singleton<TDWScenesManager>.Instance.StartCoroutine(
        Singleton<TDWScenesManager>.Instance.LoadScene(scene_name.ToString(), OnLoaded));
    }

    void OnLoaded(string scene) {
      isDone = true;
    }
  }
}
