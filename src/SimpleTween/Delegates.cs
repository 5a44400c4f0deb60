/*
 * Delegate types for callbacks and for typed value setters and getters.
 */
using UnityEngine;

namespace SimpleTween
{

    public delegate void Callback();

    public delegate void Setter<T>(T val);

    public delegate T Getter<T>();
}
