/*
 * Defines a class with only an empty public constructor and no other members.
 */
using Bralario.Business.Admin.Abstract;
using Bralario.Business.Admin.Concrete;

namespace Bralario.Business.Admin
{

    public class AssemblyRegister
    {

        public AssemblyRegister()
        {
        }

    }

}
