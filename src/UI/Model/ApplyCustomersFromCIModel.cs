/*
 * Holds the contact person and location to apply, null when unchanged.
 */
using System;
using CalsaVel.Domain;

namespace CalsaVel.UI.Model
{
    [Serializable]
    public class ApplyCustomersFromCIModel : Model
    {
        public Customer ContactPerson { get; set; }
        public Customer Location { get; set; }
    }
}
