/*
 * Technician is a User stored in the shared tbUser table and marked by the discriminator "T".
 */
using System;
using CalsaVel.Domain.PersistenceSupport;

namespace CalsaVel.Domain
{
    [Serializable]
    [PersistentClass("tbUser", "tbUser_ID")]
    public class Technician : User
    {
        public const string DISCRIMINATOR_TECHNICIAN = "T";

        public Technician()
        {   
            // Every new instance starts with discriminator "T".
            discriminator = DISCRIMINATOR_TECHNICIAN;
        }
    }
}
