/*
 * Declares mandator lookup by id, saving, and the list of mandator ids of a user, returned as
 * Int32 values.
 */
using System;
using System.Collections.Generic;
using CalsaVel.Domain;

namespace CalsaVel.Service
{
    public interface IMandatorManager
    {
        Mandator GetMandatorById(long _id);

        List<Int32> GetAllMandatorIdsOfUser(User _user);

        void SaveMandator(Mandator _mandator);
    }
}
