/*
 * Declares message loading by id, saving, and listing the messages of a case as an untyped IList.
 */
using System.Collections;
using System.Collections.Generic;
using CalsaVel.Domain;

namespace CalsaVel.Service
{
    public interface IMessageManager
    {
        Message LoadById(long _id);

        void Save(Message _message);

        IList GetMessagesByCase(Case _case);
    }
}
