/*
 * Holds a company file's id, name, product version, library path and Uri.
 */
using MYOB.AccountRight.SDK.Contracts;
using System;

namespace Bralario.Data.MyobArl.Entities
{
  public class MyobCompanyFile
  {
    public Guid Id { get; set; }
    public string LibraryPath { get; set; }
    public string Name { get; set; }
    public string ProductVersion { get; set; }
    public Uri Uri { get; set; }
  }
}
