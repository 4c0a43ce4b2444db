using System;
using System.Linq.Expressions;


/// <summary>
/// 关键字 using与 namespace 对应
/// 在此我们创建了一个 StageExtension 名称空间。
/// 之所以这么做，其一是为了将你的代码放置在 有组织的 功能区域内，
/// 另一则是为了避免与其他函数或变量的名称发生命名冲突
/// 名称空间可以合并
/// </summary>
namespace StageExtension{
    public static class PropertyGet{
        /// <summary>
        /// 由于方法是静态的，所以这个类可以不用实例化便可以调用
        /// </summary>
        public static string GetPropertyName<T>(Expression<Func<T>> e){
            /// 可以试着调试该方法
            /// 先转换成   MemberExpression 然后获取 具体 表达式的 成员
            /// 进一步 获取里面的 Name 
            var body=(MemberExpression)e.Body;
            return body.Member.Name;
        }
    }
}
