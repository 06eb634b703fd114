/*
 * One current command per subclass carries a global on/off value. Instance creates a default
 * command the first time it is read. Do calls the old command's OnDestroy, makes the running
 * command current, then applies the toggle.
 */
namespace TDWInput {
  public abstract class GlobalBooleanCommand<T> : Command where T : GlobalBooleanCommand<T>, new() {
    private static T instance;
    public bool value;

    protected abstract void ProcessToggle();

    protected abstract bool GetDefaultValue();

    public static T Instance {
      get {
        if (instance == null) {
          instance = new T();
          instance.value = instance.GetDefaultValue();
        }
        return instance;
      }
    }

    public sealed override void Do() {
      if (instance != null) {
        instance.OnDestroy();
      }
      instance = (T)this;
      ProcessToggle();
      isDone = true;
    }

    protected virtual void OnDestroy() {
    }
  }
}
