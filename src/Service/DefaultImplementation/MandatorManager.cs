/*
 * Service wrapper over the mandator DAO: each method passes its argument straight to the injected
 * IMandatorDAO and returns its result, so MandatorDAO must be set before any call.
 */
using CalsaVel.Data;
using CalsaVel.Domain;
using System.Collections.Generic;

namespace CalsaVel.Service.DefaultImplementation
{
	public class MandatorManager : IMandatorManager
	{
		private IMandatorDAO mandatorDAO;

		public IMandatorDAO MandatorDAO 
		{
			set { mandatorDAO = value; }
		}

        public Mandator GetMandatorById(long _id)
        {
            return mandatorDAO.LoadMandatorById(_id);
        }
        public List<int> GetAllMandatorIdsOfUser(User _user)
        {
            return mandatorDAO.LoadAllMandatorIdsOfUserId(_user.Id);
        }

        public void SaveMandator(Mandator _mandator)
        {
            mandatorDAO.Save(_mandator);
        }
	}
}
