/*
 * E-mail template lookup by numeric id, or by business id within a Mandator.
 */
using CalsaVel.Domain;

namespace CalsaVel.Service
{
	public interface IEmailTemplateManager
	{
		EmailTemplate GetEmailTemplate(long _id);
		EmailTemplate GetEmailTemplate(string _boEmailTemplateId, Mandator _mandator);
	}
}
