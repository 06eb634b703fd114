/*
 * Adds an avatar to the scene from a prefab and registers it in the scene root under a
 * caller-chosen ID. Do only starts a coroutine, so the command reports done after a frame-end
 * wait. A reused ID logs a warning and finishes without creating anything.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace TDWInput {
  public class CreateAvatar : Command {
    public enum AvatarType {
      A_Simple_Body,
      A_Img_Caps_Kinematic,
      A_First_Person
    }
    
    const string PREFAB_FOLDER = "AvatarTypes/";
    public AvatarType type;
    public string id = "a";

    public override void Do() {
      TDW.SimulationManager.Instance.StartCoroutine(LoadAvatar());
    }

    private IEnumerator LoadAvatar() {
      
      if(TDW.SimulationManager.Instance.sceneRoot.avatars.ContainsKey(id)) {
        SendLogMessages.LogWarning("Tried adding new avatar with ID " + id + " but this ID has already been used.", GetType());
        isDone = true;
        yield break;
      }
      // The enum name becomes part of the resource path, so A_First_Person loads
      // AvatarTypes/A_First_Person.
      var go = Object.Instantiate(Resources.Load<GameObject>(PREFAB_FOLDER + type));
      var avatar = go.GetComponent<AvatarBase>();
      avatar.id = id;
      avatar.name += "_" + avatar.id;
      avatar.transform.SetParent(TDW.SimulationManager.Instance.sceneRoot.transform);
      avatar.Cache();

      TDW.SimulationManager.Instance.sceneRoot.avatars.Add(id, avatar);

      yield return Utils.eof;
      isDone = true;
    }
  }
}
