// Stand-in for SQLite.Net-PCL's platform objects: a marker the connection takes; the native work is sqlite-net-pcl's.
namespace SQLite.Net.Interop
{
	public interface ISQLitePlatform
	{
	}
}

namespace SQLite.Net.Platform.XamarinAndroid
{
	public class SQLitePlatformAndroid : Interop.ISQLitePlatform
	{
	}
}
