namespace org.SolarExplorer.Commons {
}

namespace org.SolarExplorer.Native {
}
