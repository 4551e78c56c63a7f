/*
 * A disposable window that also acts as an event target. It opens further windows, can close,
 * stop, take focus, blur and print, and exposes a history property.
 */
#nullable disable
[DomName("Window")]
internal interface IWindow : EventTarget, IDescribed, IJobNotifier, IWindowTimers, System.IDisposable {
 [DomName("close")]
 void Close();

 IWindow Open(string url, string target, string features, string replace);

 [DomName("stop")]
 void Stop();

 [DomName("focus")]
 void Focus();

 [DomName("blur")]
 void Blur();

 [DomName("print")]
 void Print();

 [DomName("history")]
 ServiceRegistry History {
  get;
 }

}
