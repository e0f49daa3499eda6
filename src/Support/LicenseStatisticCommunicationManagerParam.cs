/*
 * A serializable parameter object for a license statistic mail. It carries recipient addresses, an
 * attachment stream with its file name, a date range text, a host name, a user, and three Int64
 * limits. Every property is a plain get and set over its backing field, with no validation.
 */
using System;
using System.IO;
using CalsaVel.Domain;

namespace CalsaVel.Support
{
  [Serializable()]
  public class LicenseStatisticCommunicationManagerParam
  {
    private String addresses;
    /// <summary>
    /// Only the reference is stored, so reading from it advances the same stream the caller passed
    /// in, and position and disposal stay with the caller.
    /// </summary>
    private Stream attachmentStream;
    private String attachmentName;
    private String dateRangeText;
    private String hostname;
    private Int64 maxCustomers;
    private Int64 maxUsers;
    private User user;
    private Int64 maxTechnician;

    public string Addresses
    {
      get { return addresses; }
      set { addresses = value; }
    }

    public Stream AttachmentStream
    {
      get { return attachmentStream; }
      set { attachmentStream = value; }
    }

    public string AttachmentName
    {
      get { return attachmentName; }
      set { attachmentName = value; }
    }

    public String DateRangeText
    {
      get { return dateRangeText; }
      set { dateRangeText = value; }
    }

    public String Hostname
    {
      get { return hostname; }
      set { hostname = value; }
    }

    public Int64 MaxCustomers
    {
      get { return maxCustomers; }
      set { maxCustomers = value; }
    }
    	

    public Int64 MaxUsers
    {
      get { return maxUsers; }
      set { maxUsers = value; }
    }
    public User User
    {
      get { return user; }
      set { user = value; }
    }

    public Int64 MaxTechnician
    {
      get { return maxTechnician; }
      set { maxTechnician = value; }
    }
  }
}
