/*
 * Event arguments carrying an entity's value before and after a change; both values are fixed at
 * construction.
 */
using System;

namespace PelsaTor.Presentation
{
    public class EntityChangedEventArgs<T> : EventArgs
    {
        private readonly T _originalEntity;
        private readonly T _newEntity;

        public EntityChangedEventArgs(T originalEntity, T newEntity)
        {
            _originalEntity = originalEntity;
            _newEntity = newEntity;
        }

        public T OriginalEntity
        {
            get { return _originalEntity; }
        }

        public T NewEntity
        {
            get { return _newEntity; }
        }
    }
}
