using VALMEBEX.Update.Common.Framework.Repositories;

namespace VALMEBEX.Update.Repositories.Impl
{
	/// <summary>
	/// The provider of the FM updater's own database, under one name for the container.
	/// </summary>
	public interface IDataContextProvider : IDataContextProvider<FmUpdateDataContext>
	{
	}
}
