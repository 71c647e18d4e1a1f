using System;

namespace PelsaTor.Business.Controllers
{
	/// <summary>
	/// Provides data for the profile changed events.
	/// </summary>
	/// <typeparam name="T">
	/// Profile type.
	/// </typeparam>
	public class EntityChangedEventArgs<T> : EventArgs
	{
		/// <summary>
		/// Stores original entity.
		/// </summary>
		private readonly T _originalEntity;


		/// <summary>
		/// Stores new entity.
		/// </summary>
		private readonly T _newEntity;


		/// <summary>
		/// Initializes new instance of the <see cref="EntityChangedEventArgs&lt;T&gt;"/> type.
		/// </summary>
		/// <param name="originalEntity">
		/// Original entity.
		/// </param>
		/// <param name="newEntity">
		/// New entity.
		/// </param>
		public EntityChangedEventArgs(T originalEntity, T newEntity)
		{
			// OriginalEntity may be null. The profile controllers pass whatever their cache held
			// before the change, and that lookup returns null on a miss.
			_originalEntity = originalEntity;
			_newEntity = newEntity;
		}

		/// <summary>
		/// Gets original entity.
		/// </summary>
		public T OriginalEntity
		{
			get { return _originalEntity; }
		}

		/// <summary>
		/// Gets new entity.
		/// </summary>
		public T NewEntity
		{
			get { return _newEntity; }
		}
	}
}
