/*
 * Copies selected properties of an object into a new instance of the same runtime type, and uses
 * the caller-supplied values wherever the source property is null. When assigning a source value
 * throws, that value is rebuilt by MergeProperties into a fresh instance of its own type, and the
 * rebuilt instance is assigned instead. MergeProperties creates an instance of the first
 * participant's type. For each eligible property, it copies the value from the participant that
 * Max selects among those whose value and property are non-null; a failure on one property leaves
 * that property at its constructor default.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Linq.Expressions;

using zalsaRen.Core;
namespace zalsaRen.Interop
{
    public static class InitializationServices
    {
        [Obsolete("This method should only be called internally")]
        public static object GetObjectInitialized(object objectRef, string[] propertyNames, object[] correspondingValues)
        {
            if (objectRef == null) throw new ApplicationException("objectRef参数为NULL");//应用标准异常
            // The type needs a public parameterless constructor, and the instance is created
            // before the array lengths are compared.
            object NewObj = Activator.CreateInstance(objectRef.GetType());
            if (propertyNames.Length != correspondingValues.Length) throw new ApplicationException("需要初始化的属性个数和传入的值的个数不相等");
            for (int i = 0; i < propertyNames.Length; i++)
            {
                object PropertyValue = objectRef.GetType().GetProperty(propertyNames[i]).GetValue(objectRef,null);
                // Example: names {"A","B"}, values {1,2}, source A null and B 5 give A = 1 and B =
                // 5 on the new object; a non-null source value always takes precedence.
                if (PropertyValue == null)
                {
                    NewObj.GetType().GetProperty(propertyNames[i]).SetValue(NewObj, correspondingValues[i], null);
                }
                else
                {
                    try
                    {
                        NewObj.GetType().GetProperty(propertyNames[i]).SetValue(NewObj, PropertyValue, null);
                    }
                    catch
                    {
                        // Wraps the source value as the only participant with priority 0, so the
                        // merge yields a new instance of that value's type carrying its eligible
                        // properties.
                        object MergedProperty = null;
                        Value_Priority_Pair PropertyValue_Priority_Pair = new Value_Priority_Pair();
                        PropertyValue_Priority_Pair.value = PropertyValue;
                        PropertyValue_Priority_Pair.priority = 0;
                        InitializationServices.MergeProperties(ref MergedProperty, new Value_Priority_Pair[] { PropertyValue_Priority_Pair });
                        NewObj.GetType().GetProperty(propertyNames[i]).SetValue(NewObj, MergedProperty, null);
                    }
                }
            }
            return NewObj;
        }

        /// <summary>
        /// 按优先级递增合并相应属性
        /// </summary>
        /// <param name="mergedObject">被修改的写引用</param>
        /// <param name="mergeParticipants">合并参与者</param>
        public static void MergeProperties(ref object mergedObject, IEnumerable<Value_Priority_Pair> mergeParticipants)
        {
            if (mergeParticipants == null) return;
            if (mergeParticipants.Count() == 0) return;
            // The first participant's value must be non-null; this line is outside the try, so a
            // null here throws to the caller.
            mergedObject = Activator.CreateInstance(mergeParticipants.First().value.GetType());
            object FirstSample = mergeParticipants.First().value;
            IEnumerable<PropertyInfo> propertyInfoArray = FirstSample.GetType().GetProperties().Where(
                x => x.MemberType == MemberTypes.Property && //属性而非方法等成员
                    x.CanWrite && //可写
                    x.IsSpecialName == false && //非内在（诸如索引）
                    x.DeclaringType != typeof(DocumentFormat.OpenXml.OpenXmlElement) && //声明类型不为OpenXmlElement（排除Initialized等）
                    x.CanRead && //可读
                    !x.Name.Contains("Xml") //名称不含大小写Xml关键字，相关的属性都使用语言层类型和基础类型维护，不必维护原XmlDocument解析形式
                );
            foreach (PropertyInfo pi in propertyInfoArray)
            {
                try
                {
                    // The query is lazy and runs again for Count and Max; a participant whose type
                    // lacks the property throws inside it, and the catch skips the property.
                    IEnumerable<Value_Priority_Pair> values = mergeParticipants.Where(
                        x => x.value != null//相应的取值不为空
                            && x.value.GetType().GetProperty(pi.Name).GetValue(x.value, null) != null//相应属性的取值不为空
                        );
                    object value = null;
                    if (values != null && values.Count() != 0)
                    {
                        value = values.Max().value;//托付代理考虑不要Concat空引用序列，否则Max把它整个忽略
                    }
                    // With no qualifying participant, value stays null, GetValue on null throws,
                    // and the catch leaves the property at its default.
                    pi.SetValue(mergedObject, pi.GetValue(value, null), null);//由于隐式参数，index应该准确传入null
                }
                catch
                    //任何异常情况，略过
                {
                    continue;
                }
            }
        }
    }
}
