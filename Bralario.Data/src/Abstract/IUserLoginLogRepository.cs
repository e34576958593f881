/*
 * Declares adding a login record by slug, user name and date, and reading the latest record.
 */
using System;
using Bralario.Infrastructure.Abstract;
using Bralario.Models;

namespace Bralario.Data.Abstract
{
	public interface IUserLoginLogRepository
	{
		void Add(string slug, string username, DateTime date);
		UserLoginLog Latest(string slug, string username);
	}
}
