/*
 * Root view model type. It implements INotifyPropertyChanged and IDisposable, and Dispose forwards
 * to an overridable OnDispose. Each property change goes through RaiseEvent; at verbose trace
 * level, it writes "Before" and "After" trace lines around the handler call when the property's
 * type is a non-string type implementing IEnumerable or ICollection. The class also carries a
 * physical-state event that derived classes raise through DevicePhysicalStateChanged, a display
 * name, and an empty activation hook.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Reflection;
using PelsaTor.Common;

namespace PelsaTor.UI.ViewModel
{
    public abstract class ViewModelBase : INotifyPropertyChanged, IDisposable
    {
        protected ViewModelBase()
        {
        }


        public virtual string DisplayName
        {
            get;
            protected set;
        }

        /// <summary>
        /// Because of the Conditional attribute, calls to this method are removed from non-DEBUG
        /// builds. Even in DEBUG it throws only when ThrowOnInvalidPropertyName returns true; the
        /// private setter is never called here, so that needs an override.
        /// </summary>
        [Conditional("DEBUG")]
        [DebuggerStepThrough]
        public void VerifyPropertyName(string propertyName)
        {
            // Verify that the property name matches a real, 
            // public, instance property on this object.
            if (TypeDescriptor.GetProperties(this)[propertyName] == null)
            {
                string msg = "Invalid property name: " + propertyName;

                if (this.ThrowOnInvalidPropertyName)
                    throw new Exception(msg);
            }
        }

        protected virtual bool ThrowOnInvalidPropertyName
        {
            get;
            private set;
        }



        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Copying to a local means the null check and the call use the same delegate, even if
            // a handler is removed in between.
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                var e = new PropertyChangedEventArgs(propertyName);
                // The event args object is only built when at least one handler is attached.
                RaiseEvent(propertyName, handler, e);
            }
        }

        private void RaiseEvent(string propertyName, PropertyChangedEventHandler handler, PropertyChangedEventArgs e)
        {
            string strEventName = null;
            bool collectionProperty = false;

            //WPF Trace.
            if ((int)SMTraceUtility.CurrentTraceLevel >= (int)SMTraceUtility.TraceLevelEnum.Verbose)
            {
                // The reflection check runs only at verbose level, so normal runs skip its cost.
                collectionProperty = this.IsCollectionProperty(propertyName);
                if (collectionProperty)
                    strEventName = string.Format("OnPropertyChanged - {0}.{1}", this.GetType().Name, propertyName);

                if (collectionProperty)
                    SMTraceUtility.Info((int)SMTraceUtility.TraceType.WPF_Event, "Before " + strEventName);
            }

            // Handlers are called regardless of the trace level.
            handler(this, e);

            //WPF Trace.
            if ((int)SMTraceUtility.CurrentTraceLevel >= (int)SMTraceUtility.TraceLevelEnum.Verbose)
            {
                // collectionProperty stays false whenever the first check was skipped, so an
                // "After" line is never written without a "Before".
                if (collectionProperty)
                    SMTraceUtility.Info((int)SMTraceUtility.TraceType.WPF_Event, "After " + strEventName);
            }
        }

        bool IsCollectionProperty(string propertyName)
        {
            bool isItemSource = false;
            PropertyDescriptor myProperty = TypeDescriptor.GetProperties(this)[propertyName];
            Type t = myProperty.PropertyType;
            // String implements IEnumerable over its characters, so it is excluded first to keep
            // text properties from being traced as collections.
            if (String.Equals(t.Name, "String", StringComparison.InvariantCultureIgnoreCase))
            {
                return false;
            }
            TypeFilter MyFilter = new TypeFilter(PropertyTypeInterfaceFilter);
            string[] strArray = new string[] { "System.Collections.IEnumerable", "System.Collections.ICollection" };

            for (int i = 0; i < strArray.Length; i++)
            {
                // FindInterfaces passes each interface of the type to the filter with the name as
                // criteria. For example, List<int> matches "System.Collections.IEnumerable" and
                // stops the loop.
                Type[] propType = t.FindInterfaces(MyFilter, strArray[i]);
                if (propType.Length > 0)
                {
                    isItemSource = true;
                    break;
                }
            }
            return isItemSource;
        }

        static bool PropertyTypeInterfaceFilter(Type typeObj, Object criteriaObj)
        {
            // Type.ToString gives the full name, such as "System.Collections.ICollection", so this
            // is an exact full-name match.
            if (typeObj.ToString() == criteriaObj.ToString())
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        #endregion // INotifyPropertyChanged Members



        #region IDisposable Members

        public virtual void Dispose()
        {
            // OnDispose runs on every call to Dispose.
            this.OnDispose();
        }

        #endregion // IDisposable Members


        protected virtual void OnDispose()
        {
        }

        public delegate void PhysicalStateChangedDelegate(bool isEnabled);

        /// <summary>
        /// The public event forwards to a protected event, so derived classes can raise it through
        /// DevicePhysicalStateChanged.
        /// </summary>
        public event PhysicalStateChangedDelegate PhysicalStateChanged
        {
            add
            {
                _physicalStateChanged += value;
            }
            remove
            {
                _physicalStateChanged -= value;
            }
        }

        protected event PhysicalStateChangedDelegate _physicalStateChanged;

        protected virtual void DevicePhysicalStateChanged(bool isEnabled)
        {
            // Does nothing when no handler is attached.
            if (this._physicalStateChanged != null)
                this._physicalStateChanged(isEnabled);
        }

        public virtual void OnActivated()
        {
        }

    }
}
