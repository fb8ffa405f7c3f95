/*
 * Round-trips logistics segments, jobs, legs, leg actions and job actions through the Wire test
 * helpers, then checks the received objects against what was sent. Segment tests fill a segment,
 * pass it with its LogisticsSegmentTypes value to Wire.Receive, and build the received segment
 * from the result. Job and action tests pass the sent object and a fresh empty one to
 * Wire.RoundTrip. Three theories draw rows from LegActionRows, CompletedActionRows and
 * JobActionRows and compare encoded bytes instead of fields. The last test checks the
 * status-changed events without encoding anything.
 */
using System;
using System.Collections.Generic;
using MelbeMex.Transport.GenericProtocol.Logistics;
using MelbeMex.Transport.GenericProtocol.Logistics.Jobs;
using MelbeMex.Transport.GenericProtocol.Logistics.Jobs.Bin;
using MelbeMex.Transport.GenericProtocol.Logistics.Jobs.Bus;
using MelbeMex.Transport.GenericProtocol.Logistics.Jobs.Common;
using MelbeMex.Transport.GenericProtocol.Logistics.Jobs.Concrete;
using MelbeMex.Transport.GenericProtocol.Logistics.Jobs.Container;
using MelbeMex.Transport.GenericProtocol.Logistics.Jobs.Delivery;
using MelbeMex.Transport.GenericProtocol.Logistics.Jobs.History;
using MelbeMex.Transport.GenericProtocol.Logistics.Jobs.Pallets;
using MelbeMex.Transport.GenericProtocol.Logistics.Jobs.Passenger;
using MelbeMex.Transport.GenericProtocol.Logistics.Jobs.Recovery;
using MelbeMex.Transport.GenericProtocol.Logistics.Jobs.Service;
using MelbeMex.Transport.GenericProtocol.Logistics.Jobs.Trailer;
using MelbeMex.Transport.GenericProtocol.Logistics.Lists;
using Xunit;

namespace MelbeMex.Transport.GenericProtocol.Tests
{
    /// <summary>
    /// One test for each job of the library
    /// </summary>
    public class JobTests
    {
        /// <summary>
        /// Both times are whole seconds, the finest unit BaseLayer.WriteDateTime keeps, so
        /// comparing them after a round trip does not depend on fractions of a second.
        /// </summary>
        static readonly DateTime Start = new DateTime(2026, 12, 1, 8, 15, 30);
        static readonly DateTime End = new DateTime(2026, 12, 1, 9, 45, 5);

        [Fact]
        public void LegStatusChanged()
        {
            LegStatusChangedSegment sent = new LegStatusChangedSegment { JobDispatchId = 501, LegId = 7, Status = LegStatus.Arrived };

            // Each segment test follows one pattern. It sets fields on a new segment, passes the
            // segment and its type to Wire.Receive, feeds the result to the receiving constructor,
            // and asserts on that new object only.
            LegStatusChangedSegment received = new LegStatusChangedSegment(Wire.Receive(sent, LogisticsSegmentTypes.LegStatusChanged));

            Assert.Equal(501, received.JobDispatchId);
            Assert.Equal(7, received.LegId);
            Assert.Equal(LegStatus.Arrived, received.Status);
        }

        [Fact]
        public void SendCreatedLegActionId()
        {
            // OriginalLegActionId is negative (-3) while LegActionId is positive, so the test
            // checks both that a sign comes back and that the two ids are not swapped.
            SendCreatedLegActionIdSegment sent = new SendCreatedLegActionIdSegment { JobDispatchId = 501, LegId = 7, OriginalLegActionId = -3, LegActionId = 9001 };

            SendCreatedLegActionIdSegment received = new SendCreatedLegActionIdSegment(Wire.Receive(sent, LogisticsSegmentTypes.SendCreatedLegActionId));

            Assert.Equal(501, received.JobDispatchId);
            Assert.Equal(7, received.LegId);
            Assert.Equal(-3, received.OriginalLegActionId);
            Assert.Equal(9001, received.LegActionId);
        }

        /// <summary>
        /// Returns a new list on each call, so an action and its completion never share a list. The
        /// two loads differ in description and quantity, so SameLoads would see a lost or reordered
        /// entry.
        /// </summary>
        static List<PalletLoad> Loads()
        {
            return new List<PalletLoad> { new PalletLoad { Description = "Chilled", Quantity = 4 }, new PalletLoad { Description = "Dry", Quantity = 12 } };
        }

        /// <summary>
        /// Product.Encode would send 6.5, 0.25 and 1.17 as 650, 25 and 117 hundredths, and
        /// Product.Decode turns those back into the same float values. A new list is returned on
        /// each call.
        /// </summary>
        static List<Product> Products()
        {
            return new List<Product> { new Product { Name = "N32", Quantity = 6.5f }, new Product { Name = "Slump 80", Quantity = 0.25f }, new Product { Name = "Fly ash", Quantity = 1.17f } };
        }

        // a row a leg action type: the leg action and the completed action a sender builds for it
        public static IEnumerable<object[]> LegActionRows()
        {
            // Where a subclass exists for a leg action type, the row uses it. Other types use
            // plain LegAction or CompletedAction with LegActionType set, and the IsType checks
            // then require the receiving side to build those base classes rather than a subclass.
            yield return new object[] { new PalletsPickupAction(), new PalletsPickupCompletedAction() };
            yield return new object[] { new PalletsDeliveryAction(), new PalletsDeliveryCompletedAction() };
            yield return new object[] { new PalletsQuestionAction(), new PalletsQuestionCompletedAction() };
            yield return new object[] { new QuestionAction(), new QuestionCompletedAction() };
            // Only a few bin fields are set here, and the rest keep their defaults, which the byte
            // comparison still covers.
            yield return new object[] { new BinPickupAction { Material = "Paper", EstQuantity = 3 }, new BinPickupCompletedAction { ActualWeightKg = 950, Comments = "Gate locked" } };
            // A BinPickupDrop leg is a plain LegAction, but its completion is the dedicated
            // BinDropCompletedAction.
            yield return new object[] { new LegAction { LegActionType = LegActionTypes.BinPickupDrop }, new BinDropCompletedAction { DocketNumber = "D-118" } };
            yield return new object[] { new LegAction { LegActionType = LegActionTypes.BinTransferStation }, new BinTransferStationCompletedAction { WeightKg = 4100, Hours = 1.5f } };
            yield return new object[] { new LegAction { LegActionType = LegActionTypes.TagLocation }, new TagLocationCompletedAction() };
            // Coupling and Decoupling share both classes and differ only in LegActionType, so the
            // type read from the data is what tells them apart.
            yield return new object[] { new LegAction { LegActionType = LegActionTypes.Coupling }, new CompletedAction { LegActionType = LegActionTypes.Coupling } };
            yield return new object[] { new LegAction { LegActionType = LegActionTypes.Decoupling }, new CompletedAction { LegActionType = LegActionTypes.Decoupling } };
            yield return new object[] { new RecoveryLegAction(), new RecoveryCompletedLegAction() };
            yield return new object[] { new PassengerStopLegAction { PassengerId = 42, PassengerStopAction = PassengerStopAction.AddPassenger }, new PassengerStopCompletedLegAction() };
            yield return new object[] { new ItemsLegAction { LegActionType = LegActionTypes.Pickup, Items = Loads() }, new ItemsCompletedLegAction { LegActionType = LegActionTypes.Pickup, Items = Loads() } };
            // The Deliver completion sets TotalWeight but no Items, unlike the Pickup row. A
            // completed items action is therefore also sent without its list being set.
            yield return new object[] { new ItemsLegAction { LegActionType = LegActionTypes.Deliver, Items = Loads() }, new ItemsCompletedLegAction { LegActionType = LegActionTypes.Deliver, TotalWeight = 880 } };
            // Adding and dropping a trailer use the same TrailerLegAction and TrailerId 31, and
            // only LegActionType differs. Both completions are plain CompletedAction objects.
            yield return new object[] { new TrailerLegAction { LegActionType = LegActionTypes.AddTrailer, TrailerId = 31 }, new CompletedAction { LegActionType = LegActionTypes.AddTrailer } };
            yield return new object[] { new TrailerLegAction { LegActionType = LegActionTypes.DropTrailer, TrailerId = 31 }, new CompletedAction { LegActionType = LegActionTypes.DropTrailer } };
            yield return new object[] { new ServiceLegAction(), new ServiceCompletedLegAction() };
            yield return new object[] { new LegAction { LegActionType = LegActionTypes.Mass }, new MassCompletedLegAction() };
            // AlertLegAction and ContainerLegAction pair with a plain CompletedAction whose
            // LegActionType is set by hand to match.
            yield return new object[] { new AlertLegAction { TimeLimit = 600, Repeat = true }, new CompletedAction { LegActionType = LegActionTypes.Alert } };
            yield return new object[] { new ContainerLegAction(), new CompletedAction { LegActionType = LegActionTypes.Container } };
            yield return new object[] { new LegAction { LegActionType = LegActionTypes.Photo }, new PhotoCompletedLegAction() };
            yield return new object[] { new LegAction { LegActionType = LegActionTypes.Ticket }, new TicketCompletedLegAction() };
            yield return new object[] { new ProductLegAction { LegActionType = LegActionTypes.ConcreteLoad, Products = Products() }, new ProductsCompletedLegAction { LegActionType = LegActionTypes.ConcreteLoad, Products = Products() } };
            // ConcretePour's completion is sent without Products, while ConcreteLoad's completion
            // carries the same three products as its action.
            yield return new object[] { new ProductLegAction { LegActionType = LegActionTypes.ConcretePour, Products = Products() }, new ProductsCompletedLegAction { LegActionType = LegActionTypes.ConcretePour } };
        }

        /// <summary>
        /// Sets the fields that leg actions share, including one CustomData entry written through
        /// the indexer. This needs CustomData to exist on a newly constructed action.
        /// </summary>
        static void Fill(LegAction action, LegActionStatus status)
        {
            action.LegId = 7;
            action.LegActionId = 70;
            action.LegActionNumber = 2;
            action.Title = "Depot";
            action.Notes = "Dock 4";
            action.ExternalReference = "PO-55";
            action.CustomData["door"] = "B";
            action.Status = status;
        }

        /// <summary>
        /// The two-argument call picks the LegAction overload. A completion therefore gets the
        /// shared fields with status Complete before its own start time, end time and distance are
        /// set.
        /// </summary>
        static void Fill(CompletedAction completed)
        {
            Fill(completed, LegActionStatus.Complete);
            completed.StartTime = Start;
            completed.EndTime = End;
            completed.Distance = 1250;
        }

        [Theory]
        [MemberData(nameof(LegActionRows))]
        public void UpdateLegAction_EveryLegActionType(LegAction action, CompletedAction completed)
        {
            // The action is marked CompleteWithChanges and its completion Complete, so the two
            // parts of the segment carry different statuses and each byte comparison checks its
            // own.
            Fill(action, LegActionStatus.CompleteWithChanges);
            Fill(completed);
            // Odometer 152000 is above 65535, the most a 2-byte integer holds, so it only comes
            // back intact if the segment gives it more than two bytes.
            UpdateLegActionSegment sent = new UpdateLegActionSegment { DispatchId = 501, LegAction = action, CompletedLegAction = completed, Odometer = 152000, TotalFuel = 420 };

            UpdateLegActionSegment received = new UpdateLegActionSegment(Wire.Receive(sent, LogisticsSegmentTypes.UpdateLegAction));

            Assert.Equal(501, received.DispatchId);
            // IsType demands the exact runtime class. A base LegAction row must come back as a
            // base LegAction, and a subclass row as that subclass.
            Assert.IsType(action.GetType(), received.LegAction);
            Assert.Equal(action.LegActionType, received.LegAction.LegActionType);
            // Comparing the sent and received actions through Wire.Bytes treats each as a whole,
            // so the subclass fields a row sets are covered without naming them.
            Assert.Equal(Wire.Bytes(action), Wire.Bytes(received.LegAction));
            Assert.IsType(completed.GetType(), received.CompletedLegAction);
            Assert.Equal(Wire.Bytes(completed), Wire.Bytes(received.CompletedLegAction));
            Assert.Equal(152000, received.Odometer);
            Assert.Equal(420, received.TotalFuel);
        }

        public static IEnumerable<object[]> CompletedActionRows()
        {
            // Takes the completion from each LegActionRows row. Calling LegActionRows runs its
            // iterator again, so these are new objects, not the ones the other theory filled.
            foreach (object[] row in LegActionRows())
            {
                yield return new object[] { row[1] };
            }
        }

        [Theory]
        [MemberData(nameof(CompletedActionRows))]
        public void JobLegActionCompleted_EveryLegActionType(CompletedAction completed)
        {
            // Only the completion is filled here, and its LegId of 7 from Fill matches the
            // segment's own LegId.
            Fill(completed);
            JobLegActionCompletedSegment sent = new JobLegActionCompletedSegment { JobDispatchId = 501, LegId = 7, CompletedAction = completed, Odometer = 152000, TotalFuel = 420 };

            JobLegActionCompletedSegment received = new JobLegActionCompletedSegment(Wire.Receive(sent, LogisticsSegmentTypes.JobLegActionComplete));

            Assert.Equal(501, received.JobDispatchId);
            Assert.Equal(7, received.LegId);
            Assert.IsType(completed.GetType(), received.CompletedAction);
            Assert.Equal(completed.LegActionType, received.CompletedAction.LegActionType);
            // As in the other theory, equal encodings stand in for a field-by-field check of the
            // completion.
            Assert.Equal(Wire.Bytes(completed), Wire.Bytes(received.CompletedAction));
            Assert.Equal(152000, received.Odometer);
            Assert.Equal(420, received.TotalFuel);
        }

        static List<Answer> AnswerList()
        {
            // Returns a new list on each call, so the rows built from it never share Answer
            // objects.
            return new List<Answer> { new Answer { QuestionId = 1, Text = "Yes" }, new Answer { QuestionId = 2, Text = "Late truck" } };
        }

        public static IEnumerable<object[]> JobActionRows()
        {
            // Accept, Reject, DispatchedQuestion and Delay all use QuestionsCompletedJobAction
            // with the same answers. The job action type is the constructor's last argument, and
            // the id 12 is its first.
            foreach (JobActionTypes type in new[] { JobActionTypes.Accept, JobActionTypes.Reject, JobActionTypes.DispatchedQuestion, JobActionTypes.Delay })
            {
                yield return new object[] { new QuestionsCompletedJobAction(12, new AnsweredQuestions { Answers = AnswerList() }, type) };
            }
            // CompletedJobAction takes the type first and the id 12 second, the opposite order
            // from QuestionsCompletedJobAction.
            yield return new object[] { new CompletedJobAction(JobActionTypes.RequestCancel, 12) };
            yield return new object[] { new AdditionalInfoJobCompletedAction(12, AnswerList()) };
            // Here the id is set through the initializer instead of a constructor. It is still 12,
            // which the theory asserts for every row.
            yield return new object[] { new EditDocketNumberJobCompletedAction { JobActionId = 12 } };
        }

        [Theory]
        [MemberData(nameof(JobActionRows))]
        public void JobActionCompleted_EveryJobActionType(CompletedJobAction completed)
        {
            JobActionCompletedSegment sent = new JobActionCompletedSegment { JobDispatchId = 501, CompletedAction = completed, Odometer = 152000, TotalFuel = 420 };

            // This segment carries no leg id, only the dispatch id, the completed job action, the
            // odometer and the fuel.
            JobActionCompletedSegment received = new JobActionCompletedSegment(Wire.Receive(sent, LogisticsSegmentTypes.JobActionComplete));

            Assert.Equal(501, received.JobDispatchId);
            Assert.IsType(completed.GetType(), received.CompletedAction);
            Assert.Equal(completed.JobActionType, received.CompletedAction.JobActionType);
            // The cast reaches JobActionId through CompletedJobAction, and every row sets it to
            // 12.
            Assert.Equal(12, ((CompletedJobAction)received.CompletedAction).JobActionId);
            Assert.Equal(Wire.Bytes(completed), Wire.Bytes(received.CompletedAction));
            Assert.Equal(152000, received.Odometer);
            Assert.Equal(420, received.TotalFuel);
        }

        [Fact]
        public void JobActionStatusChanged()
        {
            JobActionStatusChangedSegment sent = new JobActionStatusChangedSegment { JobDispatchId = 501, ActionId = 12, ActionType = JobActionTypes.Delay, ActionStatus = JobActionStatus.Complete };

            JobActionStatusChangedSegment received = new JobActionStatusChangedSegment(Wire.Receive(sent, LogisticsSegmentTypes.JobActionStatusChanged));

            Assert.Equal(501, received.JobDispatchId);
            Assert.Equal(12, received.ActionId);
            Assert.Equal(JobActionTypes.Delay, received.ActionType);
            Assert.Equal(JobActionStatus.Complete, received.ActionStatus);
        }

        [Fact]
        public void JobStatusChanged()
        {
            JobStatusChangedSegment sent = new JobStatusChangedSegment { JobDispatchId = 501, Status = JobStatus.Started };

            JobStatusChangedSegment received = new JobStatusChangedSegment(Wire.Receive(sent, LogisticsSegmentTypes.JobStatusChanged));

            Assert.Equal(501, received.JobDispatchId);
            Assert.Equal(JobStatus.Started, received.Status);
        }

        [Fact]
        public void RequestJobHistoryDetailed()
        {
            RequestJobHistoryDetailedSegment sent = new RequestJobHistoryDetailedSegment { DispatchId = 501 };

            RequestJobHistoryDetailedSegment received = new RequestJobHistoryDetailedSegment(Wire.Receive(sent, LogisticsSegmentTypes.RequestJobHistoryDetailed));

            Assert.Equal(501, received.DispatchId);
        }

        [Fact]
        public void SendJobHistory()
        {
            // JobHistory is added to without being assigned, so a new SendJobHistorySegment must
            // already hold a list.
            SendJobHistorySegment sent = new SendJobHistorySegment { DriverId = 88, StartTime = Start, EndTime = End };
            sent.JobHistory.Add(new JobHistory { DispatchId = 501, SummaryLine1 = "Bin run", SummaryLine2 = "North", JobType = JobTypes.Bin, Status = JobStatus.Complete });
            // The two entries differ in every field, so a swapped or repeated entry would fail the
            // index-by-index checks that follow.
            sent.JobHistory.Add(new JobHistory { DispatchId = 502, SummaryLine1 = "Pallets", SummaryLine2 = "Depot", JobType = JobTypes.Delivery, Status = JobStatus.Started });

            SendJobHistorySegment received = new SendJobHistorySegment(Wire.Receive(sent, LogisticsSegmentTypes.SendJobHistory));

            Assert.Equal(88, received.DriverId);
            Assert.Equal(Start, received.StartTime);
            Assert.Equal(End, received.EndTime);
            Assert.Equal(2, received.JobHistory.Count);
            for (int i = 0; i < 2; i++)
            {
                Assert.Equal(sent.JobHistory[i].DispatchId, received.JobHistory[i].DispatchId);
                Assert.Equal(sent.JobHistory[i].SummaryLine1, received.JobHistory[i].SummaryLine1);
                Assert.Equal(sent.JobHistory[i].SummaryLine2, received.JobHistory[i].SummaryLine2);
                Assert.Equal(sent.JobHistory[i].JobType, received.JobHistory[i].JobType);
                Assert.Equal(sent.JobHistory[i].Status, received.JobHistory[i].Status);
            }
        }

        [Fact]
        public void DeleteAction()
        {
            // Every field gets a distinct value, so two fields read in each other's place would
            // not both pass.
            DeleteActionSegment sent = new DeleteActionSegment { AllocationId = 3, DispatchId = 501, LegId = 7, LegType = LegTypes.PassengerStop, ActionId = 70 };

            DeleteActionSegment received = new DeleteActionSegment(Wire.Receive(sent, LogisticsSegmentTypes.DeleteAction));

            // Version is never set on the sent segment, and the received one is expected to carry
            // LogisticsGlobals.ProtocolVersion.
            Assert.Equal(LogisticsGlobals.ProtocolVersion, received.Version);
            Assert.Equal(3, received.AllocationId);
            Assert.Equal(501, received.DispatchId);
            Assert.Equal(7, received.LegId);
            Assert.Equal(LegTypes.PassengerStop, received.LegType);
            Assert.Equal(70, received.ActionId);
        }

        [Fact]
        public void JobEndTransaction()
        {
            JobEndTransactionSegment sent = new JobEndTransactionSegment { DispatchId = 501 };

            JobEndTransactionSegment received = new JobEndTransactionSegment(Wire.Receive(sent, LogisticsSegmentTypes.JobEndTransaction));

            Assert.Equal(501, received.DispatchId);
        }

        /// <summary>
        /// Compares the count first and then each load by index, so order must survive as well as
        /// content. Quantity is compared exactly.
        /// </summary>
        static void SameLoads(List<PalletLoad> expected, List<PalletLoad> actual)
        {
            Assert.Equal(expected.Count, actual.Count);
            for (int i = 0; i < expected.Count; i++)
            {
                Assert.Equal(expected[i].Description, actual[i].Description);
                Assert.Equal(expected[i].Quantity, actual[i].Quantity);
            }
        }

        [Fact]
        public void DeliveryJobAndItsItems()
        {
            // Each ListId has the same first value and a different second one, from 2 to 8, so any
            // two list ids written into each other's place would fail Wire.Same.
            DeliveryJob job = new DeliveryJob
            {
                AutoComplete = true, ItemsListId = new ListId(1, 2), PickupCustomersListId = new ListId(1, 3), PickupQuestionsId = new ListId(1, 4),
                DeliveryCustomersListId = new ListId(1, 5), DeliveryQuestionsId = new ListId(1, 6), DriverCanCreateLegs = true, DriverCanCreateActions = true,
                TotalWeightRequired = true, DelayQuestionsId = new ListId(1, 7), MassDecRequired = MassDeclarationRequired.Yes, RejectQuestionsId = new ListId(1, 8)
            };
            // SkipStart and SkipArrive are set only on this items action and checked after its
            // round trip.
            ItemsLegAction items = new ItemsLegAction { LegActionType = LegActionTypes.Deliver, Items = Loads(), SkipStart = true, SkipArrive = true };
            // Distance 3 is set on the completion directly, since this test does not call Fill.
            ItemsCompletedLegAction done = new ItemsCompletedLegAction { LegActionType = LegActionTypes.Deliver, Items = Loads(), TotalWeight = 880, Distance = 3 };

            // RoundTrip gets the sent object and a fresh empty one of the same class, and it
            // returns that class. Each assertion below reads the returned object, not the
            // original.
            DeliveryJob receivedJob = Wire.RoundTrip(job, new DeliveryJob());
            ItemsLegAction receivedItems = Wire.RoundTrip(items, new ItemsLegAction());
            ItemsCompletedLegAction receivedDone = Wire.RoundTrip(done, new ItemsCompletedLegAction());

            // JobType is never set on the job, and the test expects the received one to report
            // Delivery.
            Assert.Equal(JobTypes.Delivery, receivedJob.JobType);
            Assert.True(receivedJob.AutoComplete);
            Wire.Same(job.ItemsListId, receivedJob.ItemsListId);
            Wire.Same(job.PickupCustomersListId, receivedJob.PickupCustomersListId);
            Wire.Same(job.PickupQuestionsId, receivedJob.PickupQuestionsId);
            Wire.Same(job.DeliveryCustomersListId, receivedJob.DeliveryCustomersListId);
            Wire.Same(job.DeliveryQuestionsId, receivedJob.DeliveryQuestionsId);
            Assert.True(receivedJob.DriverCanCreateLegs && receivedJob.DriverCanCreateActions && receivedJob.TotalWeightRequired);
            Wire.Same(job.DelayQuestionsId, receivedJob.DelayQuestionsId);
            Assert.Equal(MassDeclarationRequired.Yes, receivedJob.MassDecRequired);
            Wire.Same(job.RejectQuestionsId, receivedJob.RejectQuestionsId);

            Assert.Equal(LegActionTypes.Deliver, receivedItems.LegActionType);
            SameLoads(items.Items, receivedItems.Items);
            Assert.True(receivedItems.SkipStart && receivedItems.SkipArrive);

            Assert.Equal(LegActionTypes.Deliver, receivedDone.LegActionType);
            SameLoads(done.Items, receivedDone.Items);
            Assert.Equal(880, receivedDone.TotalWeight);
            Assert.Equal(3, receivedDone.Distance);
        }

        [Fact]
        public void TrailerJobAndItsTrailerActions()
        {
            TrailerJob job = new TrailerJob { AutoComplete = true };
            // Title is one of the shared leg action fields, checked here on a TrailerLegAction.
            TrailerLegAction add = new TrailerLegAction { LegActionType = LegActionTypes.AddTrailer, TrailerId = 31, Title = "Hitch" };

            TrailerJob receivedJob = Wire.RoundTrip(job, new TrailerJob());
            TrailerLegAction receivedAdd = Wire.RoundTrip(add, new TrailerLegAction());

            // As with the delivery job, JobType is not set, and Trailer is expected back.
            Assert.Equal(JobTypes.Trailer, receivedJob.JobType);
            Assert.True(receivedJob.AutoComplete);
            Assert.Equal(LegActionTypes.AddTrailer, receivedAdd.LegActionType);
            Assert.Equal(31, receivedAdd.TrailerId);
            Assert.Equal("Hitch", receivedAdd.Title);
        }

        [Fact]
        public void PassengerJobStopsAndStopActions()
        {
            // The same two passenger lists go into both the job and the stop leg, and afterwards
            // each received copy is compared entry by entry with this list.
            List<PassengerListItem> lists = new List<PassengerListItem> { new PassengerListItem { ZoneToken = 1, ListToken = 10 }, new PassengerListItem { ZoneToken = 2, ListToken = 20 } };
            PassengerJob job = new PassengerJob { PassengerStopListId = new ListId(1, 9), PassengerLists = lists, CreateManualStops = true, MinDistanceBetweenStops = 150, DefaultRadiusForStop = 75 };
            PassengerStopLeg leg = new PassengerStopLeg { PassengerStopId = 44, PassengerLists = lists, CompleteLegWhenAllActionsAreComplete = true };
            // DroppedOffOutsideProposed is used here, while the leg action theory uses
            // AddPassenger, so two PassengerStopAction values are sent across the tests.
            PassengerStopLegAction action = new PassengerStopLegAction
            {
                PassengerListId = new ListId(1, 10), PassengerId = 42, OrganisationListId = new ListId(1, 11), OrganisationId = 5,
                PassengerStopAction = PassengerStopAction.DroppedOffOutsideProposed
            };

            PassengerJob receivedJob = Wire.RoundTrip(job, new PassengerJob());
            PassengerStopLeg receivedLeg = Wire.RoundTrip(leg, new PassengerStopLeg());
            PassengerStopLegAction receivedAction = Wire.RoundTrip(action, new PassengerStopLegAction());

            Assert.Equal(JobTypes.Passenger, receivedJob.JobType);
            Wire.Same(job.PassengerStopListId, receivedJob.PassengerStopListId);
            Assert.Equal(2, receivedJob.PassengerLists.Count);
            Assert.Equal(2, receivedLeg.PassengerLists.Count);
            for (int i = 0; i < 2; i++)
            {
                // lists[i] is compared with both received copies, so the job and the leg must each
                // keep the entries in order.
                Wire.Same(lists[i], receivedJob.PassengerLists[i]);
                Wire.Same(lists[i], receivedLeg.PassengerLists[i]);
            }
            Assert.True(receivedJob.CreateManualStops);
            Assert.Equal(150, receivedJob.MinDistanceBetweenStops);
            Assert.Equal(75, receivedJob.DefaultRadiusForStop);

            // LegType is never set on the leg, and PassengerStop is expected back.
            Assert.Equal(LegTypes.PassengerStop, receivedLeg.LegType);
            Assert.Equal(44, receivedLeg.PassengerStopId);
            Assert.True(receivedLeg.CompleteLegWhenAllActionsAreComplete);

            // LegActionType is never set on the stop action either, and PassengerStop is expected.
            Assert.Equal(LegActionTypes.PassengerStop, receivedAction.LegActionType);
            Wire.Same(action.PassengerListId, receivedAction.PassengerListId);
            Assert.Equal(42, receivedAction.PassengerId);
            Wire.Same(action.OrganisationListId, receivedAction.OrganisationListId);
            Assert.Equal(5, receivedAction.OrganisationId);
            Assert.Equal(PassengerStopAction.DroppedOffOutsideProposed, receivedAction.PassengerStopAction);
        }

        [Fact]
        public void ServiceJobAndItsPartsLists()
        {
            // Both parts lists are added to without being assigned, so a new ServiceJob must
            // create them. Dispatch gets two ids and driver gets one, so swapped lists would fail
            // the count checks.
            ServiceJob job = new ServiceJob();
            job.PartsListForDispatch.Add(new ListId(1, 30));
            job.PartsListForDispatch.Add(new ListId(1, 31));
            job.PartsListForDriver.Add(new ListId(2, 40));

            ServiceJob received = Wire.RoundTrip(job, new ServiceJob());

            Assert.Equal(JobTypes.Service, received.JobType);
            Assert.Equal(2, received.PartsListForDispatch.Count);
            Wire.Same(job.PartsListForDispatch[0], received.PartsListForDispatch[0]);
            Wire.Same(job.PartsListForDispatch[1], received.PartsListForDispatch[1]);
            // Assert.Single checks that the driver list holds exactly one id.
            Assert.Single(received.PartsListForDriver);
            Wire.Same(job.PartsListForDriver[0], received.PartsListForDriver[0]);
        }

        [Fact]
        public void BinJobPickupsDropsAndTransferStations()
        {
            // The list ids differ in their second value, from 50 to 54, so misplaced ids fail
            // Wire.Same. WeighbridgeTolerance and MaxHours both carry fractions.
            BinJob job = new BinJob
            {
                PrepopulateActualWeight = PrepopulateActualWeightFlag.Yes, WeighbridgeTolerance = 1.5f, IsToleranceAnError = true, TransferStationGroupId = new ListId(1, 50),
                PreferredTransferStationId = 3, TagLocationListId = new ListId(1, 51), FutileListId = new ListId(1, 52), MissedListId = new ListId(1, 53),
                MiscellaneousListId = new ListId(1, 54), MaxHours = 10.25f
            };
            BinPickupAction pickup = new BinPickupAction { Material = "Glass", EstWeightKg = 2000, EstQuantity = 4, Vessel = "3m skip", Frequency = "Weekly", IsAdhocLeg = true, MaxVessels = 6, MaterialDescription = "Clear" };
            // DelayReasonId is -1, the only negative id among the pickup completion's fields.
            BinPickupCompletedAction picked = new BinPickupCompletedAction
            {
                Contaminated = true, ActualWeightKg = 1900, ActualQuantity = 4, DelayReasonGroup = new ListId(1, 60), DelayReasonId = -1, DelayedMiutes = 25,
                FutileGroup = new ListId(1, 61), FutileId = 2, MissedGroup = new ListId(1, 62), MissedId = 3, MiscellaneousGroup = new ListId(1, 63), MiscellaneousId = 4, Comments = "Lid broken"
            };
            // Of the drop completion's times only EndTime is set, and it is compared with End
            // after the round trip.
            BinDropCompletedAction dropped = new BinDropCompletedAction { DocketNumber = "D-118", EndTime = End };
            BinTransferStationCompletedAction tipped = new BinTransferStationCompletedAction
            {
                WeighbridgeDocket = "WB-7", Hours = 0.75f, WeightKg = 4100, TransferStationGroup = new ListId(1, 64), TransferStationId = 2, WasteTypeList = new ListId(1, 65), WasteTypeId = 9
            };

            BinJob receivedJob = Wire.RoundTrip(job, new BinJob());
            BinPickupAction receivedPickup = Wire.RoundTrip(pickup, new BinPickupAction());
            BinPickupCompletedAction receivedPicked = Wire.RoundTrip(picked, new BinPickupCompletedAction());
            BinDropCompletedAction receivedDropped = Wire.RoundTrip(dropped, new BinDropCompletedAction());
            BinTransferStationCompletedAction receivedTipped = Wire.RoundTrip(tipped, new BinTransferStationCompletedAction());

            // JobType is not set on the BinJob, and Bin is expected back.
            Assert.Equal(JobTypes.Bin, receivedJob.JobType);
            Assert.Equal(PrepopulateActualWeightFlag.Yes, receivedJob.PrepopulateActualWeight);
            Assert.Equal(1.5f, receivedJob.WeighbridgeTolerance);
            Assert.True(receivedJob.IsToleranceAnError);
            Wire.Same(job.TransferStationGroupId, receivedJob.TransferStationGroupId);
            Assert.Equal(3, receivedJob.PreferredTransferStationId);
            Wire.Same(job.TagLocationListId, receivedJob.TagLocationListId);
            Wire.Same(job.FutileListId, receivedJob.FutileListId);
            Wire.Same(job.MissedListId, receivedJob.MissedListId);
            Wire.Same(job.MiscellaneousListId, receivedJob.MiscellaneousListId);
            Assert.Equal(10.25f, receivedJob.MaxHours);
            // A BinJob whose MaxHours was never set is expected to come back with float.MaxValue.
            Assert.Equal(float.MaxValue, Wire.RoundTrip(new BinJob(), new BinJob()).MaxHours);
            // As floats, 0.53 and 2.09 lie just under the exact decimals, so 100 times them is
            // just under 53 and 209. Both are still expected back unchanged.
            BinJob hundredths = Wire.RoundTrip(new BinJob { WeighbridgeTolerance = 0.53f, MaxHours = 2.09f }, new BinJob());
            Assert.Equal(0.53f, hundredths.WeighbridgeTolerance);
            Assert.Equal(2.09f, hundredths.MaxHours);

            Assert.Equal(LegActionTypes.BinPickup, receivedPickup.LegActionType);
            Assert.Equal("Glass", receivedPickup.Material);
            Assert.Equal(2000, receivedPickup.EstWeightKg);
            Assert.Equal(4, receivedPickup.EstQuantity);
            Assert.Equal("3m skip", receivedPickup.Vessel);
            Assert.Equal("Weekly", receivedPickup.Frequency);
            Assert.True(receivedPickup.IsAdhocLeg);
            Assert.Equal(6, receivedPickup.MaxVessels);
            Assert.Equal("Clear", receivedPickup.MaterialDescription);

            // None of the three bin completions sets LegActionType. They are expected back as
            // BinPickup, BinPickupDrop and BinTransferStation respectively.
            Assert.Equal(LegActionTypes.BinPickup, receivedPicked.LegActionType);
            Assert.True(receivedPicked.Contaminated);
            Assert.Equal(1900, receivedPicked.ActualWeightKg);
            Assert.Equal(4, receivedPicked.ActualQuantity);
            Wire.Same(picked.DelayReasonGroup, receivedPicked.DelayReasonGroup);
            Assert.Equal(-1, receivedPicked.DelayReasonId);
            Assert.Equal(25, receivedPicked.DelayedMiutes);
            Wire.Same(picked.FutileGroup, receivedPicked.FutileGroup);
            Assert.Equal(2, receivedPicked.FutileId);
            Wire.Same(picked.MissedGroup, receivedPicked.MissedGroup);
            Assert.Equal(3, receivedPicked.MissedId);
            Wire.Same(picked.MiscellaneousGroup, receivedPicked.MiscellaneousGroup);
            Assert.Equal(4, receivedPicked.MiscellaneousId);
            Assert.Equal("Lid broken", receivedPicked.Comments);

            Assert.Equal(LegActionTypes.BinPickupDrop, receivedDropped.LegActionType);
            Assert.Equal("D-118", receivedDropped.DocketNumber);
            Assert.Equal(End, receivedDropped.EndTime);

            Assert.Equal(LegActionTypes.BinTransferStation, receivedTipped.LegActionType);
            Assert.Equal("WB-7", receivedTipped.WeighbridgeDocket);
            Assert.Equal(0.75f, receivedTipped.Hours);
            // 1.05 as a float is also just under 1.05, and Hours is expected back unchanged.
            Assert.Equal(1.05f, Wire.RoundTrip(new BinTransferStationCompletedAction { Hours = 1.05f }, new BinTransferStationCompletedAction()).Hours);
            Assert.Equal(4100, receivedTipped.WeightKg);
            Wire.Same(tipped.TransferStationGroup, receivedTipped.TransferStationGroup);
            Assert.Equal(2, receivedTipped.TransferStationId);
            Wire.Same(tipped.WasteTypeList, receivedTipped.WasteTypeList);
            Assert.Equal(9, receivedTipped.WasteTypeId);
        }

        /// <summary>
        /// Quantity is compared with exact float equality. Product.Decode divides the received
        /// hundredths by 100 in float arithmetic, so 117 gives the same float as the literal 1.17f.
        /// </summary>
        static void SameProducts(List<Product> expected, List<Product> actual)
        {
            Assert.Equal(expected.Count, actual.Count);
            for (int i = 0; i < expected.Count; i++)
            {
                Assert.Equal(expected[i].Name, actual[i].Name);
                Assert.Equal(expected[i].Quantity, actual[i].Quantity);
            }
        }

        [Fact]
        public void ConcreteJobLoadsAndPours()
        {
            // CompleteJobWhenAllLegsAreComplete is set to false explicitly and is expected to be
            // false after the round trip.
            ConcreteJob job = new ConcreteJob { OnSiteTime = 90, CompleteJobWhenAllLegsAreComplete = false };
            ProductLegAction load = new ProductLegAction { LegActionType = LegActionTypes.ConcreteLoad, Products = Products() };
            // StartTime is the only completion time set here, and it is compared with Start after
            // the round trip.
            ProductsCompletedLegAction poured = new ProductsCompletedLegAction { LegActionType = LegActionTypes.ConcretePour, Products = Products(), StartTime = Start };

            ConcreteJob receivedJob = Wire.RoundTrip(job, new ConcreteJob());
            ProductLegAction receivedLoad = Wire.RoundTrip(load, new ProductLegAction());
            ProductsCompletedLegAction receivedPoured = Wire.RoundTrip(poured, new ProductsCompletedLegAction());

            // JobType is not set on the ConcreteJob, and Concrete is expected back.
            Assert.Equal(JobTypes.Concrete, receivedJob.JobType);
            Assert.Equal(90, receivedJob.OnSiteTime);
            Assert.False(receivedJob.CompleteJobWhenAllLegsAreComplete);
            Assert.Equal(LegActionTypes.ConcreteLoad, receivedLoad.LegActionType);
            SameProducts(load.Products, receivedLoad.Products);
            Assert.Equal(LegActionTypes.ConcretePour, receivedPoured.LegActionType);
            SameProducts(poured.Products, receivedPoured.Products);
            Assert.Equal(Start, receivedPoured.StartTime);
        }

        [Fact]
        public void JobActionsAndAlerts()
        {
            // The constructor takes the job action type, but the receiving instance is made with
            // no argument, so DispatchedQuestion must come from the data.
            QuestionsJobAction questions = new QuestionsJobAction(JobActionTypes.DispatchedQuestion) { QuestionListId = new ListId(1, 70), DispatchId = 501, JobActionId = 12, Title = "Check load" };
            AdditionalInfoJobAction info = new AdditionalInfoJobAction();
            info.Questions.Add(new QuestionItem { QuestionId = 1, Text = "Seal number?" });
            info.Questions.Add(new QuestionItem { QuestionId = 2, Text = "Temperature?" });
            // A plain JobAction with RequestCancel and its shared fields set, checked field by
            // field after the round trip.
            JobAction cancel = new JobAction { JobActionType = JobActionTypes.RequestCancel, JobActionNumber = 3, Notes = "Rain", Status = JobActionStatus.Complete, ExternalReference = "X1" };
            // TriggerStatus and StopStatus get different LegStatus values, so swapping them would
            // fail.
            AlertLegAction alert = new AlertLegAction { TriggerStatus = LegStatus.Arrived, StopStatus = LegStatus.Complete, TimeLimit = 600, Repeat = true };

            QuestionsJobAction receivedQuestions = Wire.RoundTrip(questions, new QuestionsJobAction());
            AdditionalInfoJobAction receivedInfo = Wire.RoundTrip(info, new AdditionalInfoJobAction());
            JobAction receivedCancel = Wire.RoundTrip(cancel, new JobAction());
            AlertLegAction receivedAlert = Wire.RoundTrip(alert, new AlertLegAction());

            Assert.Equal(JobActionTypes.DispatchedQuestion, receivedQuestions.JobActionType);
            Wire.Same(questions.QuestionListId, receivedQuestions.QuestionListId);
            Assert.Equal(501, receivedQuestions.DispatchId);
            Assert.Equal(12, receivedQuestions.JobActionId);
            Assert.Equal("Check load", receivedQuestions.Title);

            // AdditionalInfoJobAction's type is never set, and its Questions list is only added
            // to, yet AdditionalInfo and both questions are expected back.
            Assert.Equal(JobActionTypes.AdditionalInfo, receivedInfo.JobActionType);
            Assert.Equal(2, receivedInfo.Questions.Count);
            for (int i = 0; i < 2; i++)
            {
                Assert.Equal(info.Questions[i].QuestionId, receivedInfo.Questions[i].QuestionId);
                Assert.Equal(info.Questions[i].Text, receivedInfo.Questions[i].Text);
            }

            Assert.Equal(JobActionTypes.RequestCancel, receivedCancel.JobActionType);
            Assert.Equal(3, receivedCancel.JobActionNumber);
            Assert.Equal("Rain", receivedCancel.Notes);
            Assert.Equal(JobActionStatus.Complete, receivedCancel.Status);
            Assert.Equal("X1", receivedCancel.ExternalReference);

            Assert.Equal(LegActionTypes.Alert, receivedAlert.LegActionType);
            Assert.Equal(LegStatus.Arrived, receivedAlert.TriggerStatus);
            Assert.Equal(LegStatus.Complete, receivedAlert.StopStatus);
            Assert.Equal(600, receivedAlert.TimeLimit);
            Assert.True(receivedAlert.Repeat);
        }

        [Fact]
        public void StatusChangeEvents()
        {
            // Nothing is encoded here. Setting Status on a new LegAction and a new JobAction must
            // each raise the matching event and pass that same object, in the order the statuses
            // were set.
            LegAction legAction = new LegAction();
            JobAction jobAction = new JobAction();
            List<object> told = new List<object>();
            legAction.OnLegActionStatusChanged += delegate (ILegAction action) { told.Add(action); };
            jobAction.OnJobActionStatusChanged += delegate (IJobAction action) { told.Add(action); };

            legAction.Status = LegActionStatus.Complete;
            jobAction.Status = JobActionStatus.Complete;

            // Assert.Equal compares the recorded list with the expected array element by element,
            // so an extra or missing event also fails.
            Assert.Equal(new object[] { legAction, jobAction }, told);
        }
    }
}
