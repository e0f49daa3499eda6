namespace CalsaVel.Domain.Files
{
	/// <summary>File handling of the domain; PDFAttachment imports this namespace, which holds no other types.</summary>
	internal static class NamespaceDoc { }
}
