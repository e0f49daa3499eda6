using System.Collections;
using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Dal.Impl
{
    public class MessageDAO : AbstractDAO, IMessageDAO
    {
        public Message LoadById(long _id)
        {
            return LoadById<Message>(_id);
        }

        public void Save(Message _message)
        {
            SaveObject(_message);
        }

        public IList LoadMessagesByCase(Case _case)
        {
            return LoadCollection<Message>("SELECT * FROM tbMessage WHERE tbSupportCase_ID = @p0 ORDER BY \"date\", tbMessage_ID", _case);
        }
    }
}
