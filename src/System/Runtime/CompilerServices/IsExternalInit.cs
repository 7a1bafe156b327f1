/*
 * Lets the compiler accept init accessors and records on frameworks that lack this type.
 */
using System.ComponentModel;

namespace System.Runtime.CompilerServices;

[EditorBrowsable(EditorBrowsableState.Never)]
internal class IsExternalInit;
