/*
 * Names fixed classification type strings, returns them as a sorted list and tells whether a
 * string is among them or unique.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CalsaVel.Domain
{
	/// <summary>
	/// Special Classificationtypes
	/// </summary>
	public static class ClassificationType
	{
		/// <summary>
		/// Only MaterialStorageLocation is unique; a const can be used here before its declaration
		/// because it is fixed at compile time.
		/// </summary>
		private static readonly List<String> isUnique = new List<string>
		{
			ClassificationType.MaterialStorageLocation,
		};

		public const String Generic = "Generic";
		public const String SolutionError = "SolutionError";
		public const String SolutionClassification = "Solution";
		public const String MaterialStorageLocation = "MaterialStorageLocation";
		public const String TimeTracking = "TimeTracking";

		public static List<String> GetAll()
		{
			List<String> types = new List<string>
			{
				ClassificationType.Generic,
				ClassificationType.SolutionError,
				ClassificationType.SolutionClassification,
				ClassificationType.MaterialStorageLocation,
				ClassificationType.TimeTracking
			};
			// A new list is built each call and sorted with the default comparer: Generic,
			// MaterialStorageLocation, Solution, SolutionError, TimeTracking.
			types.Sort();
			return types;
		}

		public static bool IsKnownClassificationType(String _classificationType)
		{
			// Matching is case-sensitive on the stored value, so "Solution" passes but
			// "SolutionClassification" does not.
			return GetAll().Contains(_classificationType);
		}

		public static bool IsUniqueType(String _classificationType)
		{
			return isUnique.Contains(_classificationType);
		}
	}
}
