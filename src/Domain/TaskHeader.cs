/*
 * Maps table tbTaskHeader, keyed by tbTaskHeader_ID, with no properties of its own.
 */
using System;
using CalsaVel.Domain;
using CalsaVel.Domain.PersistenceSupport;
using Spring.Data.Generic;

namespace CalsaVel.Domain
{
    [Serializable]
    [PersistentClass("tbTaskHeader", "tbTaskHeader_ID")]
    public class TaskHeader : Persistent
    {
        
    }
}
