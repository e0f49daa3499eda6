/*
 * Defines integer task status codes, their display names, and which statuses each task type
 * allows. GetStatusesListByType maps a TaskType code to its allowed list.
 * GetAvalibleStatusesByTypes keeps only those statuses from TaskStatuses that every given type
 * allows, which is the intersection of their lists. Nothing is cached: each call builds fresh
 * lists and arrays.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CalsaVel.Domain
{
    public static class TaskStatus
    {
        /// <summary>
        /// The values run from 0 to 8, and unknown is -1.
        /// </summary>
        public const int unknown = -1;
        public const int scheduled = 0;
        public const int complete = 1;
        public const int cancelled = 2;
        public const int cisynchronized = 3;
        public const int final = 4;
        public const int inProgress = 5;
        public const int proposed = 6;
        public const int deleted = 7;
        public const int readyForBilling = 8;

        /// <summary>
        /// Returns a new array on each call, in code order, and leaves out unknown (-1) and deleted
        /// (7). Those two therefore never appear in results from GetAvalibleStatusesByTypes.
        /// </summary>
        public static int[] TaskStatuses
        {
            get { return new int[] { TaskStatus.scheduled, TaskStatus.complete, TaskStatus.cancelled, TaskStatus.cisynchronized, TaskStatus.final, TaskStatus.inProgress, TaskStatus.proposed, TaskStatus.readyForBilling };}
        }

        /// <summary>
        /// Returns string.Empty for any value with no case, including unknown (-1).
        /// </summary>
        public static string getName(int _status)
        {
            switch (_status)
            {
                case scheduled:
                    return "Scheduled";
                case complete:
                    return "Complete";
                case cancelled:
                    return "Cancelled";
                case cisynchronized:
                    return "CISynchronized";
                case final:
                    return "Final";
                case inProgress:
                    return "InProgress";
                case proposed:
                    return "Proposed";
                // deleted still gets a name, even though TaskStatuses omits it.
                case deleted:
                    return "Deleted";
                case readyForBilling:
                    return "ReadyForBilling";

                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// For each status, the inner loop stops at the first type that does not list it. For
        /// example, Malfunction allows 0,1,2,4 and ChangeManagement allows 0,1,2,3,5, so the pair
        /// yields [0,1,2]. With no types the inner loop never runs, and all eight statuses in
        /// TaskStatuses are returned.
        /// </summary>
        public static List<int> GetAvalibleStatusesByTypes(params string[] _taskTypes)
        {
            List<int> taskStatusesList = new List<int>();
            bool canAdd;

            foreach (int taskStatus in TaskStatuses)
            {
                canAdd = true;
                foreach (string taskType in _taskTypes)
                {
                    // The type's list is rebuilt for every status. An unrecognised or null type
                    // string gives an empty list and so empties the whole result, as StandBy does.
                    if (!TaskStatus.GetStatusesListByType(taskType).Contains(taskStatus))
                    {
                        canAdd = false;
                        break;
                    }
                }

                if (canAdd)
                {
                    // Output order follows TaskStatuses, not the order in which a type's list was
                    // filled: UserDefined adds cancelled before complete, yet complete comes
                    // first.
                    taskStatusesList.Add(taskStatus);
                }
            }

            return taskStatusesList;
        }

        public static List<int> GetAvalibleStatusesByTypes(List<string> _taskTypes)
        {
            // Converts the list to an array and delegates; a null list throws
            // NullReferenceException at ToArray.
            return GetAvalibleStatusesByTypes(_taskTypes.ToArray());
            
        }

        public static List<int> GetStatusesListByType(string _taskType)
        {
            List<int> list = new List<int>();

            // Matching is exact and case-sensitive on the TaskType codes, and any other string
            // falls out of the switch to the empty list at the end.
            switch (_taskType)
            {
                case TaskType.StandBy:
                    return list;
                case TaskType.Malfunction:
                    list.Add(TaskStatus.scheduled);
                    list.Add(TaskStatus.complete);
                    list.Add(TaskStatus.cancelled);
                    list.Add(TaskStatus.final);
                    return list;
                case TaskType.ChangeManagement:
                    list.Add(TaskStatus.scheduled);
                    list.Add(TaskStatus.complete);
                    list.Add(TaskStatus.cancelled);
                    list.Add(TaskStatus.cisynchronized);
                    list.Add(TaskStatus.inProgress);
                    return list;
                case TaskType.Maintenance:
                    list.Add(TaskStatus.scheduled);
                    list.Add(TaskStatus.cisynchronized);
                    list.Add(TaskStatus.final);
                    return list;  
                case TaskType.UserDefined:
                    list.Add(TaskStatus.scheduled);
                    list.Add(TaskStatus.cancelled);
                    list.Add(TaskStatus.complete);
                    return list;
                case TaskType.TechnicianAppointment:
                    list.Add(TaskStatus.scheduled);
                    list.Add(TaskStatus.proposed);
                    list.Add(TaskStatus.cancelled);
                    list.Add(TaskStatus.complete);
                    list.Add(TaskStatus.readyForBilling);
                    list.Add(TaskStatus.final);
                    return list;

            }

            return list;
        }
        
    }
}
