/*
 * Delegate shapes for control updates: setters with or without a typed value, and variants that
 * also receive the setter to run.
 */
using System.Windows.Forms;

namespace PelsaTor.Presentation
{
    public delegate void StringDelegate(string str);
    public delegate void UpdateControlCallback<T>(T message);
    public delegate void UpdateControlCallback();
    public delegate void ThreadSafeUpdateControlCallback<T>(T message, UpdateControlCallback<T> update);
    public delegate void ThreadSafeUpdateControlCallback(UpdateControlCallback update);
}
