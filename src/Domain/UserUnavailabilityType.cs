namespace CalsaVel.Domain 
{

	///<summary>
	///Possible Unavailability types
	///0=> Not available (general)
	///1=> On Sick leave
	///2=> On Vacation
	///3=> Training
	///4=> Holiday
    ///5=> Office (not sick leave, holiday, training, vacation, but also not assigned to a technician inbox or available in a tour plan)
	///</summary>
	public enum UserUnavailabilityType
	{
        ///<summary>
        ///Not available (general)
        ///</summary>
		Unavailability = 0,
        ///<summary>
        ///On sick leave
        ///</summary>
		SickLeave = 1,
        ///<summary>
        ///On vacation
        ///</summary>
		Vacation = 2,
        ///<summary>
        ///on training
        ///</summary>
		Training = 3,
        ///<summary>
        ///on holiday
        ///</summary>
		Holiday = 4,
        ///<summary>
        ///in office
        ///</summary>
        Office = 5
	}
}
