/*
 * Wraps a value with a change flag so state can be passed on marked as changed or not. Each call
 * to Unchanged or Changed returns a new wrapper instead of altering the current one, and the
 * entity reference passes over as is. Equality and hashing look at IsChanged and the entity, never
 * at ChangeType, so two wrappers differing only in change kind are equal.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace WebCamDriver.Models.States
{
    /// <summary>変更検知を行うクラス</summary>
    /// <typeparam name="T">任意の型</typeparam>
    public class DetectChanged<T>
    {
        /// <summary>検知したい値</summary>
        public T Entity { get; set; }
        /// <summary>変更の有無</summary>
        public bool IsChanged { get; set; }
        /// <summary>changeType</summary>
        public ChangeType ChangeType { get; set; }
        /// <summary>何も変更しない</summary>
            /// <returns>変更なし状態</returns>
        public DetectChanged<T> Unchanged()
        {
            // IsChanged stays false and ChangeType keeps its default, so only the entity carries
            // over.
            return new DetectChanged<T>()
            {
                Entity = this.Entity,
            };
        }
        /// <summary>変更を適用する</summary>
        /// <param name="changedEntity">変更を加えた値</param>
        /// <param name="changeType">変更の種類</param>
        /// <returns>変更ありの状態</returns>
        public DetectChanged<T> Changed(T changedEntity, ChangeType changeType = ChangeType.ValueChanged)
        {
            // The caller picks the change kind, which defaults to ValueChanged.
            return new DetectChanged<T>()
            {
                Entity = changedEntity,
                IsChanged = true,
                ChangeType = changeType,
            };
        }

        /// <summary>等価性判定</summary>
        /// <param name="obj">obj</param>
        /// <returns>判定結果</returns>
        public override bool Equals(object obj)
        {
            // Entities that are sequences of reference types, such as List<Camera>, compare
            // element by element; others, including lists of value types, fall back to
            // object.Equals.
            return obj is DetectChanged<T> dc
                    && this.IsChanged == dc.IsChanged
                    && (this.Entity is IEnumerable<object> left
                    ? dc.Entity is IEnumerable<object> right && left.SequenceEqual(right)
                    : object.Equals(Entity, dc.Entity));
        }
        /// <summary>ハッシュコード</summary>
        /// <returns>判定結果</returns>
        /// <remarks>Built from the same parts as Equals: a list by its elements, no entity as 0.</remarks>
        public override int GetHashCode() => (this.Entity is IEnumerable<object> items
                    ? items.Aggregate(17, (hash, item) => hash * 31 + (item?.GetHashCode() ?? 0))
                    : this.Entity?.GetHashCode() ?? 0) + this.IsChanged.GetHashCode();
    }
}
