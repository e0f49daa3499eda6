/*
 * Exception for an invalid link between two cases, whose message is built from both cases'
 * discriminator and id.
 */
using System;

namespace CalsaVel.Service 
{
	public class InvalidCaseRelation : Exception
	{
    	private string relation = string.Empty;

    	/// <summary>
    	/// Returns the text built in the constructor; the base message stays empty.
    	/// </summary>
    	public override string Message
    	{
    		get {return relation;}
    	}

        /// <summary>
        /// Example: a case with discriminator D and Id 5 plus a null related case give "Relation
        /// between case D5 AND relatedCase NULL is invalid!".
        /// </summary>
        public InvalidCaseRelation(Domain.Case _case, Domain.Case _relatedCase)
            : base(string.Empty)
        {
            relation += "Relation between ";
            
            if (_case != null)
                relation += "case " + _case.discriminator + _case.Id;
            else
                relation += "case NULL";
            
            relation += " AND ";

            if (_relatedCase != null)
                relation += "relatedCase " + _relatedCase.discriminator + _relatedCase.Id;
            else
                relation += "relatedCase NULL";

            relation += " is invalid!";
        }
	}
}
