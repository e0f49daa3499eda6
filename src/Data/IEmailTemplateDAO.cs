using CalsaVel.Domain;

namespace CalsaVel.Data
{
	/// <summary>
	/// Summary description for IEmailTemplateDAO.
	/// </summary>
	public interface IEmailTemplateDAO
	{
		/// <summary>
		/// Loads an email template by its primary key. The overload below looks one up by
		/// back-office id and mandator instead.
		/// </summary>
		EmailTemplate LoadEmailTemplate(long _id);

		/// <summary>
		/// Loads an email template via BoEmailTemplateId and mandator.
		/// </summary>
		/// <param name="_boEmailTemplateId"></param>
		/// <param name="_mandator"></param>
		/// <returns></returns>
		EmailTemplate LoadEmailTemplate(string _boEmailTemplateId, Mandator _mandator);
	}
}
