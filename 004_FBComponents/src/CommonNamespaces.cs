// Пространства имён Common и SoftPlcCommonData, которые подключают ContactGraph.cs и InOutBlockGraph.cs;
// типов из них эти файлы не используют.
namespace Common
{
}

namespace SoftPlcCommonData
{
}
