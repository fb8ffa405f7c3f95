/*
 * Main fills three concrete segment objects and sends each through the same steps. GetBytes
 * produces the wire bytes, which are printed as hex, and then a fresh SegmentLayer decodes them
 * the way a receiver would, knowing nothing of the sender's class. Print reads the decoded Type to
 * choose which concrete segment to rebuild from that layer and writes out its fields, so the
 * printed values can be compared with those set in Main. Nothing is shared between passes of the
 * loop.
 */
using System;
using MelbeMex.Transport.GenericProtocol;
using MelbeMex.Transport.GenericProtocol.Logistics;
using MelbeMex.Transport.GenericProtocol.Logistics.Jobs;
using MelbeMex.Transport.GenericProtocol.Logistics.Jobs.Bin;
using MelbeMex.Transport.GenericProtocol.Logistics.Jobs.History;

namespace RoundTrip
{
    /// <summary>
    /// Builds three messages, turns each into bytes and reads it back as a receiver does
    /// </summary>
    public class Program
    {
        public static void Main()
        {
            JobStatusChangedSegment jobStatus = new JobStatusChangedSegment();
            jobStatus.JobDispatchId = 501;
            jobStatus.Status = JobStatus.Started;

            BinPickupAction pickup = new BinPickupAction();
            pickup.LegActionId = 70;
            pickup.Material = "Glass";
            pickup.Status = LegActionStatus.Complete;
            BinPickupCompletedAction picked = new BinPickupCompletedAction();
            picked.ActualWeightKg = 1900;
            picked.Comments = "Lid broken";
            // The update carries a leg action and its completed form. Print casts them back to
            // exactly these two Bin classes, so changing either type here means changing those
            // casts too.
            UpdateLegActionSegment update = new UpdateLegActionSegment();
            update.DispatchId = 501;
            update.LegAction = pickup;
            update.CompletedLegAction = picked;
            update.Odometer = 152000;

            SendJobHistorySegment history = new SendJobHistorySegment();
            history.DriverId = 88;
            history.StartTime = new DateTime(2026, 12, 1, 6, 0, 0);
            history.EndTime = new DateTime(2026, 12, 1, 18, 0, 0);
            // JobHistory is added to without being assigned, so the segment's constructor must
            // already have created the collection.
            history.JobHistory.Add(new JobHistory { DispatchId = 501, SummaryLine1 = "Bin run", JobType = JobTypes.Bin, Status = JobStatus.Complete });
            history.JobHistory.Add(new JobHistory { DispatchId = 502, SummaryLine1 = "Pallets", JobType = JobTypes.Delivery, Status = JobStatus.Started });

            // The array is typed SegmentLayer and GetBytes is virtual, so each call runs whichever
            // version the concrete class has.
            foreach (SegmentLayer segment in new SegmentLayer[] { jobStatus, update, history })
            {
                byte[] bytes = segment.GetBytes();
                // BitConverter.ToString joins hex pairs with hyphens, so bytes 0x1A, 0x2B print as
                // 1A-2B, and after Replace as 1A 2B.
                Console.WriteLine(BitConverter.ToString(bytes).Replace("-", " "));

                SegmentLayer received = new SegmentLayer();
                // The returned index is ignored; only the decoded fields are used.
                received.Decode(bytes);
                Print(received);
                Console.WriteLine();
            }
        }

        static void Print(SegmentLayer received)
        {
            // Type holds one of the LogisticsSegmentTypes constants. There is no default case, so
            // any other type prints nothing.
            switch (received.Type)
            {
                case LogisticsSegmentTypes.JobStatusChanged:
                    JobStatusChangedSegment jobStatus = new JobStatusChangedSegment(received);
                    Console.WriteLine("JobStatusChanged");
                    Console.WriteLine("  JobDispatchId: {0}", jobStatus.JobDispatchId);
                    Console.WriteLine("  Status: {0}", jobStatus.Status);
                    break;
                case LogisticsSegmentTypes.UpdateLegAction:
                    UpdateLegActionSegment update = new UpdateLegActionSegment(received);
                    // If the decoded leg action is not a BinPickupAction, this cast throws
                    // InvalidCastException; the same holds for the next line.
                    BinPickupAction pickup = (BinPickupAction)update.LegAction;
                    BinPickupCompletedAction picked = (BinPickupCompletedAction)update.CompletedLegAction;
                    Console.WriteLine("UpdateLegAction");
                    Console.WriteLine("  DispatchId: {0}", update.DispatchId);
                    Console.WriteLine("  LegAction: {0} {1}, {2}, {3}", pickup.LegActionType, pickup.LegActionId, pickup.Material, pickup.Status);
                    Console.WriteLine("  CompletedLegAction: {0} kg, {1}", picked.ActualWeightKg, picked.Comments);
                    Console.WriteLine("  Odometer: {0}", update.Odometer);
                    break;
                case LogisticsSegmentTypes.SendJobHistory:
                    SendJobHistorySegment history = new SendJobHistorySegment(received);
                    Console.WriteLine("SendJobHistory");
                    Console.WriteLine("  DriverId: {0}", history.DriverId);
                    // HH gives a 24-hour clock, so an end time of six in the evening prints as
                    // 18:00:00.
                    Console.WriteLine("  From {0:yyyy-MM-dd HH:mm:ss} to {1:yyyy-MM-dd HH:mm:ss}", history.StartTime, history.EndTime);
                    foreach (JobHistory job in history.JobHistory)
                    {
                        Console.WriteLine("  Job {0}: {1}, {2}, {3}", job.DispatchId, job.SummaryLine1, job.JobType, job.Status);
                    }
                    break;
            }
        }
    }
}
