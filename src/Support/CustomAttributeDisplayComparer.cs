/*
 * Sorts CustomAttribute objects by ascending displayOrder. Any other object type makes the cast
 * throw InvalidCastException.
 */
using System;
using System.Collections;

using CalsaVel.Domain;

namespace CalsaVel.Support
{
	public class CustomAttributeDisplayComparer : IComparer
	{
		/// <summary>
		/// Comparison by DisplayOrder.
		/// </summary>
		public int Compare(object _x, object _y)
		{
			CustomAttribute _customAttributeX = (CustomAttribute) _x;
			CustomAttribute _customAttributeY = (CustomAttribute) _y;

			return _customAttributeX.displayOrder - _customAttributeY.displayOrder; 
		}
	}
}
