/*
 * Base for floor edits. Do finds every object tagged floor and calls the subclass's DoFloor on
 * each one, warning when there are none. It reports done either way.
 */
using UnityEngine;

namespace TDWInput {
  public abstract class FloorCommand : Command {
    protected abstract void DoFloor(GameObject floor);

    public sealed override void Do() {

      // returns all GameObjects with tag floor
      GameObject[] floors = GameObject.FindGameObjectsWithTag("floor");

      if (floors.Length == 0) {
        SendLogMessages.LogWarning("There is no object in the scene tagged floor.", GetType());
      } else {
        // Go through all floors
        for (int i = 0; i < floors.Length; i++) {
          DoFloor(floors[i]);
        }
      }
      isDone = true;
    }


  }
}
