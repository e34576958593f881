/*
 * Works out how a parent's date range was dragged or resized, and derives the child dates that
 * follow from that change. BuildRequest fills an ElasticRequest with day offsets, durations and a
 * fractional change. CalculateChildDates then reads that request for each IElasticChild and either
 * shifts the child, scales it, or repositions it proportionally through AdjustProportionalGaps.
 * The two steps share no state beyond the request object, so a request is built once and passed to
 * every child.
 */
using System;
using Bralario.Business.Practice.Abstract;
using Bralario.Business.Practice.Models;
using Bralario.Infrastructure;
using Bralario.Models.Abstract;

namespace Bralario.Business.Practice.Concrete
{
    public class ElasticService : IElasticService
    {
        /// <summary>
        /// Offsets and durations are counted in whole calendar days because every subtraction uses
        /// .Date, so the time of day never changes a count. For example, an original range of 1–10
        /// Jan and a new range of 3–14 Jan give StartDaysMoved 2, EndDaysMoved 4, OriginalDuration
        /// 10 and NewDuration 12.
        /// </summary>
        public ElasticRequest BuildRequest(long organisationId, long projectId, DateTime parentStartDate, DateTime parentEndDate,
            DateTime? parentOriginalOrDefaultStartDate, DateTime? parentOriginalOrDefaultEndDate, bool deliveryMode)
        {
            var request = new ElasticRequest
            {
                OrganisationId = organisationId,
                ProjectId = projectId,
                ParentStartDate = parentStartDate,
                ParentEndDate = parentEndDate,
                ParentOriginalOrDefaultStartDate = parentOriginalOrDefaultStartDate,
                ParentOriginalOrDefaultEndDate = parentOriginalOrDefaultEndDate,
                StartDaysMoved = parentOriginalOrDefaultStartDate == null ? 0 : parentStartDate.Date.Subtract(parentOriginalOrDefaultStartDate.Value.Date).Days,
                EndDaysMoved = parentOriginalOrDefaultEndDate == null ? 0: parentEndDate.Date.Subtract(parentOriginalOrDefaultEndDate.Value.Date).Days,
                OriginalDuration = (parentOriginalOrDefaultStartDate != null && parentOriginalOrDefaultEndDate != null) ? parentOriginalOrDefaultEndDate.Value.Date.Subtract(parentOriginalOrDefaultStartDate.Value.Date).Days + 1 : 0,
                NewDuration = parentEndDate.Date.Subtract(parentStartDate.Date).Days + 1,
                DeliveryMode = deliveryMode,
            };
            // When the durations are equal, the parent was moved rather than resized, so
            // StartDaysMoved equals EndDaysMoved.
            request.SameDuration = (request.OriginalDuration == request.NewDuration);
            // Disabled requests make children shift rather than scale.
            request.DisableElasticChild = request.SameDuration || request.DeliveryMode;
            request.PercentChanged = decimal.Zero;
            // Nothing moved leaves PercentChanged at zero.
            if (request.StartDaysMoved != 0)
            {
                if (request.EndDaysMoved != 0)
                {
                    // Both edges moved gives the relative change in length: (12 − 10) / 10 = 0.2
                    // for the example above.
                    request.PercentChanged = (decimal)(request.NewDuration - request.OriginalDuration) / (decimal)request.OriginalDuration;
                }
                else
                {
                    // Only the start moved, so the sign follows the start offset. Moving the start
                    // 2 days later on a 10-day range gives 0.2. A zero original duration, which is
                    // what a missing original date produces, gives 0 and avoids dividing by zero.
                    request.PercentChanged = request.OriginalDuration != 0 ? (decimal)request.StartDaysMoved / (decimal)request.OriginalDuration  : decimal.Zero;
                }
            }
            else if (request.EndDaysMoved != 0)
            {
                // Only the end moved: extending a 10-day range by 5 days gives 0.5.
                request.PercentChanged = request.OriginalDuration != 0 ? (decimal)request.EndDaysMoved / (decimal)request.OriginalDuration: decimal.Zero;
            }
            return request;
        }

        /// <summary>
        /// Starts from the child's own dates, fills any gaps from the parent, and returns early
        /// when there is nothing to recompute. It then picks one of three approaches: blocked
        /// children keep their dates, disabled requests shift children by a day count, and other
        /// requests scale by PercentChanged and then add a proportional offset. The result can
        /// carry InvalidDates instead of throwing.
        /// </summary>
        public ElasticChildResult CalculateChildDates(ElasticRequest request, IElasticChild child)
        {
            // PartialDates is true only when exactly one of the child's two dates is present.
            bool hasMissingStartDate = child.StartDate == null && child.EndDate != null;
            bool hasMissingEndDate = child.StartDate != null && child.EndDate == null;
            var result = new ElasticChildResult
            {
                NewStartDate = child.StartDate ?? request.ParentStartDate,
                NewEndDate = child.EndDate ?? request.ParentEndDate,
                PartialDates = hasMissingStartDate || hasMissingEndDate
            };
            // A Time-type child with no dates collapses to a single point at the parent's new
            // start.
            if (child.ElasticChildType == (int)WellKnownConstants.ElasticChildType.Time && child.StartDate == null && child.EndDate == null)
            {
                result.NewStartDate = request.ParentStartDate;
                result.NewEndDate = request.ParentStartDate;
            }
            // The parent did not change and the child has both or neither date, so the filled-in
            // defaults are final.
            if (request.SameDuration && request.StartDaysMoved == 0 && request.EndDaysMoved == 0 && !result.PartialDates)
            {
                return result;
            }

            // Without both original parent dates, no offset or proportion can be measured.
            if (request.ParentOriginalOrDefaultStartDate == null || request.ParentOriginalOrDefaultEndDate == null)
            {
                return result;
            }

            var childDays = 0;
            var changeDaysBy = 0;
            if (child.BlockElasticChanges)
            {
                if (child.StartDate != null)
                {
                    result.NewStartDate = child.StartDate.Value;
                }
                if (child.EndDate != null)
                {
                    result.NewEndDate = child.EndDate.Value;
                }
            }
            else
            {
                //normal situation, when elastic and child has dates
                if (child.StartDate != null && child.EndDate != null)
                {
                    bool startAndEndMoved = request.StartDaysMoved != 0 && request.EndDaysMoved != 0;
                    // The child's length is counted inclusively, so a child spanning 3–7 Jan gives
                    // 5.
                    childDays = child.EndDate.Value.Date.Subtract(child.StartDate.Value.Date).Days + 1;
                    if (request.DisableElasticChild)
                    {
                        if (request.SameDuration)
                        {
                            // With equal durations both edges moved by the same amount, so the
                            // whole child is shifted by that amount.
                            changeDaysBy = request.StartDaysMoved;
                        }
                        else if (request.DeliveryMode)
                        {
                            if (startAndEndMoved)
                            {
                                // Integer division truncates toward zero, so moves of 3 and 4 days
                                // give 3.
                                changeDaysBy = (request.StartDaysMoved + request.EndDaysMoved) / 2;
                            }
                            else if ((request.EndDaysMoved != 0 && child.EndDate == request.ParentOriginalOrDefaultEndDate) ||
                                     (request.StartDaysMoved != 0 && child.StartDate == request.ParentOriginalOrDefaultStartDate))
                            {
                                if (request.EndDaysMoved != 0)
                                {
                                    changeDaysBy = request.EndDaysMoved;
                                }
                                else
                                {
                                    changeDaysBy = request.StartDaysMoved;
                                }
                            }
                            else if ((request.EndDaysMoved != 0 && child.EndDate >= request.ParentEndDate) ||
                                     (request.StartDaysMoved != 0 && child.StartDate <= request.ParentStartDate))
                            {
                                if (request.EndDaysMoved != 0)
                                    changeDaysBy = request.ParentEndDate.Subtract(child.EndDate.Value).Days;

                                // When the start moved, this assignment is the one that takes
                                // effect.
                                if (request.StartDaysMoved != 0)
                                    changeDaysBy = request.ParentStartDate.Subtract(child.StartDate.Value).Days;
                            }
                            else
                            {
                                changeDaysBy = 0;
                            }
                        }
                        else
                        {
                            changeDaysBy = 0;
                        }
                    }
                    else
                    {
                        //round it away from zero
                        changeDaysBy = (int)Math.Round(childDays * request.PercentChanged, 0, MidpointRounding.AwayFromZero);
                    }
                    
                    // A flexible child with both parent edges moved is shifted as a whole by
                    // changeDaysBy.
                    if (startAndEndMoved && !child.FixedDuration)
                    {
                        if (request.ParentPercentChanged && !request.DeliveryMode)
                        {
                            // Splits changeDaysBy into two halves, giving the larger half to the
                            // start. For 5, days becomes 3 and otherDays becomes 2, so the start
                            // moves 3 days earlier and the end 2 days later before the shift at
                            // the next step. For −3, days is −2 and otherDays is −1.
                            var days = (changeDaysBy % 2 == 0) ? changeDaysBy / 2 : changeDaysBy / 2 + Math.Sign(changeDaysBy);
                            if (changeDaysBy == -1)
                                days = -1;

                            days *= -1; //this is needed to move up the start date
                            var otherDays = changeDaysBy / 2;
                            result.NewStartDate = result.NewStartDate.AddDays(days);
                            result.NewEndDate = result.NewEndDate.AddDays(otherDays);
                        }

                        result.NewStartDate = result.NewStartDate.AddDays(changeDaysBy);
                        result.NewEndDate = result.NewEndDate.AddDays(changeDaysBy);
                    }
                    else if (!child.FixedDuration)
                    {
                        //this is where we move the start or the end, but not both
                        if (request.StartDaysMoved != 0)
                        {
                            result.NewStartDate = child.StartDate.Value.AddDays(changeDaysBy);
                        }

                        if (request.EndDaysMoved != 0)
                        {
                            result.NewEndDate = child.EndDate.Value.AddDays(changeDaysBy);
                        }

                        // A shrink larger than the child's length can cross its dates. The dates
                        // are still returned but flagged.
                        if (result.NewEndDate < result.NewStartDate)
                        {
                            result.InvalidDates = true;
                        }
                    }
                    else if (child.FixedDuration && request.DeliveryMode)
                    {
                        //to adjust the start and end when the fixed duration is activated, but only when it is
                        //triggered by the drag start task, drag end task or delivery period changed
                        //delivery period changed only has the delivery period range, it's like
                        //delivery period drag end task
                        if (request.EndDaysMoved != 0 || request.StartDaysMoved != 0)
                        {
                            // A fixed-duration child in delivery mode moves both dates by the same
                            // amount, so its length is kept.
                            result.NewEndDate = child.EndDate.Value.AddDays(changeDaysBy);
                            result.NewStartDate = child.StartDate.Value.AddDays(changeDaysBy);
                        }
                    }
                    else if (request.SameDuration && child.FixedDuration)
                    {
                        // A fixed child under a pure move is repositioned to the same relative
                        // place inside the parent.
                        AdjustProportionalGaps(request, child, result);
                    }

                    if (request.DisableElasticChild)
                    {
                        //do not apply more elastic to this child
                    }
                    else
                    {
                        if (startAndEndMoved)
                        {
                            // Scaling by PercentChanged alone does not keep the child's relative
                            // gap to the parent, so both dates are recomputed from their
                            // proportions. The guard on OriginalDuration keeps
                            // AdjustProportionalGaps from dividing by zero.
                            if (request.ParentPercentChanged && request.OriginalDuration > 0)
                            {
                                AdjustProportionalGaps(request, child, result);
                            }
                        }
                        else
                        {
                            //apply a portion of the elastic distance, into any order/non fixed event child has
                            if (request.EndDaysMoved != 0 && request.ParentOriginalOrDefaultStartDate.Value.Date != child.StartDate.Value.Date)
                            {
                                //this section is for moving a child task in conjunction with dragging the end date of the event
                                var innerDays = (int)Math.Round(child.StartDate.Value.Date.Subtract(request.ParentOriginalOrDefaultStartDate.Value.Date).Days * request.PercentChanged, 0);
                                if (innerDays != 0)
                                {
                                    // If the start was not moved earlier, the child's own start is
                                    // the base. Otherwise the already shifted start is used.
                                    result.NewStartDate = request.StartDaysMoved == 0 ? child.StartDate.Value.AddDays(innerDays) : result.NewStartDate.AddDays(innerDays);
                                    result.NewEndDate = result.NewEndDate.AddDays(innerDays);
                                }
                            }
                            // This mirrors the end-drag case, measuring the child's gap to the
                            // parent's original end instead.
                            if (request.StartDaysMoved != 0 && request.ParentOriginalOrDefaultEndDate.Value.Date != child.EndDate.Value.Date)
                            {
                                //this section is for moving a child task in conjunction with dragging the start date of the event
                                var innerDays = (int)Math.Round(request.ParentOriginalOrDefaultEndDate.Value.Date.Subtract(child.EndDate.Value.Date).Days * request.PercentChanged, 0);
                                if (innerDays != 0)
                                {
                                    result.NewEndDate = request.EndDaysMoved == 0 ? child.EndDate.Value.AddDays(innerDays) : result.NewEndDate.AddDays(innerDays);
                                    result.NewStartDate = result.NewStartDate.AddDays(innerDays);
                                }
                            }
                        }
                    }
                }
                else if (result.PartialDates && child.ElasticChildType != (int)WellKnownConstants.ElasticChildType.Time && (result.NewEndDate - result.NewStartDate) < TimeSpan.FromDays(1))
                {
                    if (hasMissingStartDate)
                    {
                        result.NewStartDate = result.NewEndDate.AddDays(-1);
                    }
                    else if (hasMissingEndDate)
                    {
                        result.NewEndDate = result.NewStartDate.AddDays(1);
                    }
                }
                
                
            }
            
            return result;
        }

        /// <summary>
        /// Places the child at the same fraction of the parent's length as before, anchored to
        /// whichever parent edge it was closer to. The child keeps its current length in days and
        /// keeps the time of day of each date. It expects both child dates and both original parent
        /// dates to be set and OriginalDuration to be nonzero. For example, an original parent of
        /// 1–10 Jan with a child on 3–4 Jan gives a start fraction of 0.2 and an end fraction of
        /// 0.6. The child is therefore start-anchored, and with a NewDuration of 20 its start
        /// becomes the parent start plus 4 days.
        /// </summary>
        private static void AdjustProportionalGaps(ElasticRequest request, IElasticChild child, ElasticChildResult result)
        {
            //when the start and the end moved, the percent moved can be the same or it changed
            //when is the same, the events and child are autofit to parent
            //we need to calculate the percent of the child start and end, original duration for both is the same
            var percentStartChild = (decimal)child.StartDate.Value.Date.Subtract(request.ParentOriginalOrDefaultStartDate.Value.Date).Days / (decimal)request.OriginalDuration;
            var percentEndChild = (decimal)request.ParentOriginalOrDefaultEndDate.Value.Date.Subtract(child.EndDate.Value.Date).Days / (decimal)request.OriginalDuration;
            var startDate = result.NewStartDate;
            var endDate = result.NewEndDate;
            //get the amount of days for new duration
            var childNewDuration = result.NewEndDate.Subtract(result.NewStartDate).Days;
            //check if the child was sticked to the start of the event or to the end
            if (percentStartChild <= percentEndChild)
            {
                //we need to update the start date to keep the same percent between the child and the event
                int changeStartChildBy = (int)Math.Round(request.NewDuration * percentStartChild, 0);
                // Rebuilds the date from the parent's new start date, restoring the child's
                // original time of day.
                startDate = request.ParentStartDate.Date.AddDays(changeStartChildBy).Add(startDate.TimeOfDay);
                if (child.ElasticChildType == (int)WellKnownConstants.ElasticChildType.Time)
                {
                    // Time-type children are single points, so the end equals the start.
                    endDate = startDate;
                }
                else
                {
                    endDate = startDate.Date.AddDays(childNewDuration).Add(endDate.TimeOfDay);
                }

                // The end is clamped to the parent's end date, keeping the child's time of day.
                // This can shorten the child.
                if (endDate > request.ParentEndDate)
                {
                    endDate = request.ParentEndDate.Date.Add(endDate.TimeOfDay);
                }
            }
            else
            {
                //we need to update the end date to keep the same percent between the child and the event
                int changeEndChildBy = (int)Math.Round(request.NewDuration * percentEndChild * -1, 0);
                endDate = request.ParentEndDate.Date.AddDays(changeEndChildBy).Add(endDate.TimeOfDay);
                if (child.ElasticChildType == (int)WellKnownConstants.ElasticChildType.Time)
                {
                    startDate = endDate;
                }
                else
                {
                    // Keeps the same length by counting back from the new end.
                    startDate = endDate.Date.AddDays(childNewDuration * -1).Add(startDate.TimeOfDay);
                }
                
                // The start is clamped to the parent's start date, mirroring the end clamp on the
                // other anchor.
                if (startDate < request.ParentStartDate)
                {
                    startDate = request.ParentStartDate.Date.Add(startDate.TimeOfDay);
                }
            }
            result.NewStartDate = startDate;
            result.NewEndDate = endDate;
        }
    }
}
