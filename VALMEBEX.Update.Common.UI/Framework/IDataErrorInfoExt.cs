using System.Collections.Generic;
using System.ComponentModel;

namespace VALMEBEX.Update.Common.UI.Framework
{
	/// <summary>
	/// IDataErrorInfo that also names the properties a property's rules depend on, so the binder
	/// re-validates it when they change.
	/// </summary>
	public interface IDataErrorInfoExt : IDataErrorInfo
	{
		IEnumerable<string> GetDependenciesForModelProperty(string propertyName);
	}
}
