/*
 * Sends a value to ConsoleProDebug.Watch, labelled with the member name from the lambda and
 * evaluated by compiling and invoking it.
 */
using UnityEngine;
using System.Linq.Expressions;

/// <summary>
/// 获取 变量名
/// </summary>
namespace StageExtension
{
    public static class ConsoleProDebugEx
    {

        public static void Watch<T>(Expression<System.Func<T>> invalue) {
            ConsoleProDebug.Watch(PropertyGet.GetPropertyName(invalue),invalue.Compile()().ToString());
        }
    }
}
