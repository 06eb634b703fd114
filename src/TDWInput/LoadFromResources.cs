/*
 * Template for loading one asset. Do loads type T from the subclass's GetPath, passes the result
 * to DoLoaded, then reports done.
 */
using UnityEngine;

namespace TDWInput {
    public abstract class LoadFromResources<T> : Command where T : Object {
        public sealed override void Do() {
            var obj = Resources.Load<T>(GetPath());
            DoLoaded(obj);
            isDone = true;
        }

        protected abstract void DoLoaded(T obj);

        protected abstract string GetPath();
    }
}
