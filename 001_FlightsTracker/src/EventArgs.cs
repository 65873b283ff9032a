using System;

namespace FlightsTracker
{
	/// <summary>
	/// Event arguments.
	/// </summary>
	public class EventArgs<T> : EventArgs
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="FlightsTracker.EventArgs`1"/> class.
		/// </summary>
		/// <param name="value">Value.</param>
		public EventArgs(T value)
		{
			// Value is assigned only here; the private setter keeps it fixed afterwards.
			Value = value;
		}

		/// <summary>
		/// Gets the value.
		/// </summary>
		/// <value>The value.</value>
		public T Value { get; private set; }
	}
}
