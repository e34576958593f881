/*
 * Extends IQueueContext with two fixed IQueueSet queues, plus an outgoing-email queue chosen by
 * JobQueueType.
 */
using Bralario.Infrastructure.Abstract;

namespace Bralario.Data.Abstract
{
	public interface IPracticeQueueContext : IQueueContext
	{
        IQueueSet Feedback { get; }
        IQueueSet InvitationEmails { get; }

        IQueueSet OutgoingEmailsQueue(Bralario.Infrastructure.WellKnownConstants.JobQueueType type);
	}
}
