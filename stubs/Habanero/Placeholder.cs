namespace Habanero.Base { }
