/*
 * Declares paged and per-project reads of transmittals, creation under a project, and lookup by
 * id, all scoped to an organisation.
 */
using System.Collections.Generic;
using Bralario.Infrastructure.Abstract;
using Bralario.Models;

namespace Bralario.Data.Abstract
{
	/// <summary>
	/// Create takes both organisationId and projectId alongside the new transmittal.
	/// </summary>
	public interface ITransmittalRepository
	{
		IPagingList<Transmittal> GetPaged(long organisationId, TransmittalPagingCriteria criteria);
		List<Transmittal> Get(long organisationId, long projectId);
		Transmittal Create(long organisationId, long projectId, Transmittal newTransmittal);
		Transmittal GetById(long organisationId, long transmittalId);
	}
}
