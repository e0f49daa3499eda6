/*
 * Declares classification access: load by id, two lookups by a type string, delete and save.
 */
using System.Collections;

namespace CalsaVel.Data
{
    /// <summary>
    /// Queries for Classification.
    /// </summary>
    public interface IClassificationDAO
    {
        Domain.Classification LoadClassificationById(long _id);

        /// <summary>
        /// This overload adds a reference Classification, sort column and direction, and an
        /// _includeGeneric flag to the type and mandator filter.
        /// </summary>
        IList LoadClassificationByType(Domain.Classification _classification, string _classificationType, Domain.Mandator _mandator, string _sortColumn, string _sortDirection, bool _includeGeneric);

        IList LoadClassificationByType(string _classificationType, Domain.Mandator _mandator);

        void DeleteClassification(Domain.Classification _classification);

        void SaveClassification(Domain.Classification _classification);
    }
}
