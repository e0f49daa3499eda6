/*
 * Defines a single compile-time constant that names the supervisor right.
 */
using System;

namespace CalsaVel.Service
{
  public class ForwardScheduleOfChangesRights
  {
    public const String SuperVisorRight = "FSC.IsSuperVisor";
  }
}
