/*
 * Declares the callback signature a native library invokes with an error code.
 */
namespace DravoVel.Assist.Ludp;

public delegate void TRACKEVENT_CALLBACK(int errorCode); //该回调函数不能用匿名方法, 否则会出现ExecutionEngineException
