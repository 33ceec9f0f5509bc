namespace Use
{
    // Without "using Q", Widget does not resolve here.
    class X
    {
        Widget w;
    }
}
